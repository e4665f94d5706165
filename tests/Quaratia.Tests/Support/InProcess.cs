using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quaratia.Tests
{
    /// <summary>GalreRo in this process: the stand-in booted on a temporary data folder before any test, as the app's start does.</summary>
    public static class InProcess
    {
        public static string DataDir { get; private set; }

        [ModuleInitializer]
        internal static void Boot()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "quaratia-tests-" + Guid.NewGuid().ToString("N"));
            Android.Host.Phone.Boot(DataDir);
            Forms.Init(Android.Host.Phone.Application, null);
        }
    }
}
