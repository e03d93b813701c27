using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace ObjectVolumeController.Tests
{
    /// <summary>
    /// Runs the example, the host, in a game folder of the test's own: the plugin loads once in a process.
    /// </summary>
    internal static class Host
    {
        public static string NewGameFolder() => Directory.CreateTempSubdirectory().FullName;

        public static string ConfigPath(string folder) => Path.Combine(folder, "BepInEx", "config", "LantaLor.ObjectVolumeController.cfg");

        // Returns the volumes printed, a line an object.
        public static string[] Run(string folder, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            args.ToList().ForEach(start.ArgumentList.Add);
            using Process process = Process.Start(start);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Where(line => !line.StartsWith("[Info")).ToArray();
        }
    }
}
