using System;
using System.IO;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quaratia.Tests
{
    /// <summary>GalreRo in this process: the stand-in booted once on a temporary data folder, as the app's start does.</summary>
    public static class InProcess
    {
        private static readonly object LOCK = new object();
        private static string _DataDir;

        public static string DataDir
        {
            get
            {
                lock (LOCK)
                {
                    if (_DataDir == null)
                    {
                        _DataDir = Path.Combine(Path.GetTempPath(), "quaratia-tests-" + Guid.NewGuid().ToString("N"));
                        Android.Host.Phone.Boot(_DataDir);
                        Forms.Init(Android.Host.Phone.Application, null);
                    }
                    return _DataDir;
                }
            }
        }
    }
}
