using System;
using System.IO;

namespace SimpleTap.Tests
{
    /// <summary>
    /// Folders the tests make. The registry is the run's own: .ci/run points HOME (Mono's
    /// HKEY_CURRENT_USER) and MONO_REGISTRY_PATH (HKEY_LOCAL_MACHINE) at a temp folder.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "simpletap-tests-" + Guid.NewGuid().ToString("N"));

        public static string NewFolder()
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
