/*
 * Starts the server and device programs as child processes built from the checkout and talks to
 * them for the tests. Paths finds the checkout and each built assembly. ServerProcess copies the
 * server's data into a fresh temporary folder, picks a free loopback port, launches the server
 * with dotnet and polls it until it answers. DeviceProcess speaks a line protocol: a command goes
 * to standard input, and output lines are collected until "ok", while an "error:" or "crash:" line
 * throws. Everything the device prints is kept in a shared log, so failure messages carry the
 * whole exchange.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Quaratia.Tests
{
    public static class Paths
    {
        /// <summary>The checkout: the folder above this build that holds Quaratia.sln.</summary>
        public static readonly string Root = FindRoot();

        /// <summary>Debug or Release, as this test assembly was built.</summary>
        private static readonly string CONFIGURATION = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;

        /// <summary>
        /// Walks up from the test assembly's folder, one parent at a time, until it reaches the
        /// first folder that contains Quaratia.sln.
        /// </summary>
        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Quaratia.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        /// <summary>
        /// CONFIGURATION is the parent of the output folder, so .../bin/Debug/net10.0/ gives Debug,
        /// and Built("Server") then resolves to Root/stubs/Server/bin/Debug/net10.0/Server.dll.
        /// </summary>
        public static string Built(string project) => Path.Combine(Root, "stubs", project, "bin", CONFIGURATION, "net10.0", project + ".dll");

        public static string NewFolder(string name)
        {
            // The GUID in "N" form makes each folder name unique, so servers and runs never share
            // data.
            var folder = Path.Combine(Path.GetTempPath(), $"quaratia-{name}-{Guid.NewGuid():N}");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>The server replacement on a free loopback port, with its own copy of the data.</summary>
    public sealed class ServerProcess : IDisposable
    {
        private readonly string[] _Settings;
        /// <summary>
        /// Replaced on each Start, so calling Stop and then Start runs a new process on the same
        /// port and data folder.
        /// </summary>
        private Process _Process;

        public ServerProcess(params string[] settings)
        {
            _Settings = settings;
            Port = FreePort();
            DataDir = Paths.NewFolder("server");
            // Each server gets its own copy of the data, so whatever it writes stays out of the
            // checkout and out of other servers; the relative path keeps the subfolder layout.
            foreach (var file in Directory.GetFiles(Path.Combine(Paths.Root, "stubs", "Server", "data"), "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(DataDir, Path.GetRelativePath(Path.Combine(Paths.Root, "stubs", "Server", "data"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Start();
        }

        public int Port { get; }

        public string DataDir { get; }

        /// <summary>The cloud portal's address for the device (QUARATIA_CLOUD_URL).</summary>
        public string Url => $"http://127.0.0.1:{Port}";

        /// <summary>The same server as an enterprise host, as a user types it.</summary>
        public string Host => $"http://localhost:{Port}";

        /// <summary>
        /// Binding port 0 lets the system choose a free port, which is read back and released so
        /// the server can bind it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Start()
        {
            // Output is redirected and read asynchronously with no handlers, which drains the
            // server's pipes so they never fill up.
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var arg in new[] { Paths.Built("Server"), "--urls", Url, "--data", DataDir }.Concat(_Settings))
            {
                info.ArgumentList.Add(arg);
            }
            _Process = Process.Start(info);
            _Process.BeginOutputReadLine();
            _Process.BeginErrorReadLine();
            using (var client = new HttpClient())
            {
                // Retries every 100 ms; once tries reaches 600 or the process has exited, the
                // filter no longer matches and the exception from Wait fails the test.
                for (var tries = 0; ; tries++)
                {
                    try
                    {
                        client.GetStringAsync(Url + "/user/getconfig").Wait();
                        return;
                    }
                    catch (Exception) when (tries < 600 && !_Process.HasExited)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        public void Stop()
        {
            // Does nothing when the server has already stopped, so Dispose after an explicit Stop
            // does no harm.
            if (_Process != null && !_Process.HasExited)
            {
                _Process.Kill(entireProcessTree: true);
                _Process.WaitForExit();
            }
        }

        public void Dispose() => Stop();
    }

    /// <summary>The device program as a child process: a fresh process is a fresh app start on its data folder.</summary>
    public sealed class DeviceProcess : IDisposable
    {
        /// <summary>
        /// The longest wait for any single output line before the device counts as hung.
        /// </summary>
        private static readonly TimeSpan REPLY_TIMEOUT = TimeSpan.FromMinutes(3);
        private readonly Process _Process;
        /// <summary>
        /// Written by the stderr callback thread and by the reading thread alike, so every access
        /// takes the lock.
        /// </summary>
        private readonly StringBuilder _Log = new StringBuilder();

        public DeviceProcess(string dataDir, ServerProcess cloud = null)
        {
            DataDir = dataDir;
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Paths.Built("Device"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(dataDir);
            // Nothing answers here when no server is given.
            info.Environment["QUARATIA_CLOUD_URL"] = cloud?.Url ?? "http://127.0.0.1:9";
            _Process = Process.Start(info);
            _Process.ErrorDataReceived += (s, e) => { lock (_Log) { _Log.AppendLine("stderr: " + e.Data); } };
            _Process.BeginErrorReadLine();
            // The constructor blocks until the device has printed its first screen and "ok".
            Start = Reply();
        }

        public string DataDir { get; }

        /// <summary>The screen at the start.</summary>
        public string Start { get; }

        /// <summary>Sends a command and returns what the device printed for it; an error or a crash fails the test.</summary>
        public string Send(string command)
        {
            // The command is logged before it is sent, so the log interleaves each command with
            // its reply.
            lock (_Log)
            {
                _Log.AppendLine("> " + command);
            }
            _Process.StandardInput.WriteLine(command);
            return Reply();
        }

        public string Screen() => Send("screen");

        /// <summary>The screen once it shows text, letting the app run a little between looks.</summary>
        public string WaitFor(string text)
        {
            var screen = Screen();
            // At most 60 rounds of "wait 0.5", which gives the app about 30 seconds to show the
            // text.
            for (var i = 0; i < 60 && !screen.Contains(text); i++)
            {
                Send("wait 0.5");
                screen = Screen();
            }
            return screen.Contains(text) ? screen : throw new Exception($"the screen never showed {text}:\n{screen}\n{Log}");
        }

        public string Log
        {
            get
            {
                lock (_Log)
                {
                    return _Log.ToString();
                }
            }
        }

        private string Reply()
        {
            var reply = new StringBuilder();
            while (true)
            {
                var read = _Process.StandardOutput.ReadLineAsync();
                // A null line means standard output has closed, meaning the device has exited.
                if (!read.Wait(REPLY_TIMEOUT) || read.Result == null)
                {
                    throw new Exception($"the device stopped answering:\n{reply}\n{Log}");
                }
                lock (_Log)
                {
                    _Log.AppendLine(read.Result);
                }
                // "ok" ends a reply and is left out of it; the reply holds only the lines before
                // it.
                if (read.Result == "ok")
                {
                    return reply.ToString();
                }
                if (read.Result.StartsWith("error:") || read.Result.StartsWith("crash:"))
                {
                    throw new Exception($"{read.Result}\n{Log}");
                }
                reply.AppendLine(read.Result);
            }
        }

        public void Dispose()
        {
            if (!_Process.HasExited)
            {
                _Process.StandardInput.WriteLine("quit");
                // Gives the device 30 seconds to quit on its own, then kills its whole process
                // tree.
                if (!_Process.WaitForExit(30000))
                {
                    _Process.Kill(entireProcessTree: true);
                }
            }
        }
    }
}
