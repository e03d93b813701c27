/*
 * Checks the config file the plugin writes, running each case in a fresh game folder. On first
 * load every setting must appear with its default and description. VolumeIncrement must be clamped
 * both in the file and in the step used. Unbound keys must be dropped while bound ones keep their
 * values.
 */
using System.IO;
using Xunit;

namespace ObjectVolumeController.Tests
{
    public class ConfigTests
    {
        // Returns the volumes printed and the config file after the load.
        private static string LoadWithConfig(string config, params string[] args)
        {
            string folder = Host.NewGameFolder();
            Directory.CreateDirectory(Path.GetDirectoryName(Host.ConfigPath(folder)));
            File.WriteAllText(Host.ConfigPath(folder), config);
            // Printed volumes and file text are joined so that one Contains check can look at
            // either.
            return string.Join("\n", Host.Run(folder, args)) + "\n" + File.ReadAllText(Host.ConfigPath(folder));
        }

        [Fact]
        public void FirstLoadWritesAllNineSettingsWithDefaultsAndDescriptions()
        {
            string folder = Host.NewGameFolder();
            Host.Run(folder);
            string config = File.ReadAllText(Host.ConfigPath(folder));

            // Each setting is matched together with its line break, so a value like 10 can't pass
            // by being the start of 100.
            foreach (string setting in "VolumeIncrement = 10|EnableVolumeControllerBoombox = true|EnableVolumeControllerRecordPlayer = true|EnableVolumeControllerTv = true|EnableVolumeControllerShipSpeaker = true|EnableVolumeControllerWalkman = true|[Others]|EnableVolumeControllerDisco = false|EnableVolumeControllerShower = false|EnableVolumeControllerRomanticTableCandles = false".Split('|'))
                Assert.Contains(setting + "\n", config);
            Assert.Contains("[Audio]\n\n## Volume increment when changing volume.\n# Setting type: Int32\n# Default value: 10\n", config);
        }

        [Theory]
        [InlineData("250", "100", "Boombox: 0.600")]
        [InlineData("0", "1", "Boombox: 0.405")]
        public void VolumeIncrementIsClampedAndTheFileSaysSo(string stored, string used, string boomboxAfterOneStepUp)
        {
            // The expected volumes fit a step of the increment over 100. A stored 250 becomes 100,
            // a step of 1, and 0.8 + 1 clamps to 1.2, giving 0.5 × 1.2 = 0.6. A stored 0 becomes
            // 1, giving 0.81 × 0.5 = 0.405.
            string result = LoadWithConfig("[Audio]\nVolumeIncrement = " + stored + "\n", "boombox", "up");

            Assert.Contains("VolumeIncrement = " + used + "\n", result);
            Assert.Contains(boomboxAfterOneStepUp + "\n", result);
        }

        [Fact]
        public void StaleKeysAndSectionsAreRemovedWhileBoundSettingsKeepTheirValues()
        {
            string result = LoadWithConfig("[Audio]\nStaleKey = 1\n\n[Legacy]\nLegacyKey = 2\n\n[Others]\nEnableVolumeControllerDisco = true\n\n[Unused]\nUnusedKey = 3\n");

            foreach (string stale in new[] { "StaleKey", "Legacy", "Unused" })
                Assert.DoesNotContain(stale, result);
            Assert.Contains("EnableVolumeControllerDisco = true\n", result);
            Assert.Contains("DiscoBall: 0.320\n", result); // switched on, at the starting multiplier 0.8
        }
    }
}
