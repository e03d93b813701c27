/*
 * Checks volumes end to end through the host: hotkey presses, saved multipliers and an unreadable
 * save. It also calls UpdateVolumes directly on a destroyed source.
 */
using ObjectVolumeController.AudioPlayers;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace ObjectVolumeController.Tests
{
    public class VolumeTests
    {
        // The game's volume times 0.8, the starting multiplier, or the game's for the types off by default.
        private static readonly string[] loaded = { "ShipSpeaker: 0.560", "RecordPlayer: 0.480", "Television: 0.400", "DiscoBall: 0.400", "Shower: 0.300", "RomanticTable: 0.200", "Boombox: 0.400", "Walkman: 0.480" };

        /// <summary>
        /// Swaps in the expected line for the object named before the colon and leaves the other
        /// seven lines as loaded.
        /// </summary>
        private static string[] LoadedExcept(string changed) => loaded.Select(line => line.Split(':')[0] == changed.Split(':')[0] ? changed : line).ToArray();

        /// <summary>
        /// The step is 0.1, so Boombox goes 0.8 + 0.1 = 0.9, giving 0.45. With the disco ball off
        /// and the player at x 31, Television at 20 is the nearest registered source.
        /// </summary>
        [Theory]
        [InlineData("Boombox: 0.450", "boombox up up down")] // held, while the player stands by the ship speaker
        [InlineData("Television: 0.350", "television down")]
        [InlineData("Television: 0.450", "discoball up")] // the switched-off disco ball isn't registered
        [InlineData("Boombox: 0.550", "boombox up up up up up up down")]
        [InlineData("Boombox: 0.050", "boombox down down down down down down down down down down up")]
        public void KeysChangeOnlyTheTargetTypeByTheStepWithinZeroToMax(string changed, string keys)
        {
            Assert.Equal(LoadedExcept(changed), Host.Run(Host.NewGameFolder(), keys.Split(' ')));
        }

        [Fact]
        public void SavedMultiplierIsAppliedOnTheNextStart()
        {
            string folder = Host.NewGameFolder();
            // Both runs use the same folder, so the saved 0.9 is loaded at the second start.
            Host.Run(folder, "boombox", "up");

            Assert.Equal(LoadedExcept("Boombox: 0.450"), Host.Run(folder));
        }

        [Fact]
        public void UnreadableSavedValueIsDeletedAndTheTypeStartsFromTheDefault()
        {
            string save = Path.Combine(Host.NewGameFolder(), "SaveFile.es3");
            // This value doesn't read as a number, so loading must drop the key and fall back to
            // 0.8.
            File.WriteAllText(save, "ObjectVolumeController.Volume.Boombox=loud\n");

            Assert.Equal(loaded, Host.Run(Path.GetDirectoryName(save)));
            Assert.DoesNotContain("Boombox", File.ReadAllText(save));
        }

        [Fact]
        public void DestroyedSourceIsSkippedWhileTheOthersChange()
        {
            AudioPlayerGrabbable boombox = new AudioPlayerGrabbable("Boombox") { defaultVolume = 0.5f, currentVolumeMultiplier = 1f };
            AudioSource destroyed = new GameObject("Boombox").AddComponent<AudioSource>(), kept = new GameObject("Boombox").AddComponent<AudioSource>();
            boombox.audioSources.AddRange(new[] { destroyed, kept });
            // Destroying the GameObject also marks its components destroyed, so Object's == treats
            // the first source as null.
            Object.Destroy(destroyed.gameObject);

            boombox.UpdateVolumes();

            // It stays at the 0 it had from AddComponent, while the kept source gets 0.5 × 1.
            Assert.Equal(0f, destroyed.volume);
            Assert.Equal(0.5f, kept.volume);
        }
    }
}
