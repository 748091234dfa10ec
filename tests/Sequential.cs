using System;
using System.IO;
using System.Runtime.CompilerServices;

// The plug-in keeps its state in statics and the host stand-in is one static host: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestFolders
{
    // The plug-in's files (config, log, entities) go under the application data folder: a fresh one for the tests.
    [ModuleInitializer]
    internal static void UseTemporaryAppData()
    {
        // One folder a checkout, so that runs in two checkouts at once do not share it.
        var checkout = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(AppContext.BaseDirectory)))[..8];
        var appData = Path.Combine(Path.GetTempPath(), "smart-order-tests-" + checkout);
        if (Directory.Exists(appData)) Directory.Delete(appData, true);
        Directory.CreateDirectory(appData);   // GetFolderPath answers "" for a folder that does not exist
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
    }
}
