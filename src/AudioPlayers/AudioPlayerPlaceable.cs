/*
 * A named audio player group that adds nothing to the shared base behaviour.
 */
namespace ObjectVolumeController.AudioPlayers
{
    public class AudioPlayerPlaceable : AudioPlayerTypeBase
    {
        public AudioPlayerPlaceable(string name) : base(name) { }
    }
}
