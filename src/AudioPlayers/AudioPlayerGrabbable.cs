/*
 * A named audio player group that also keeps a list of grabbable objects, which starts empty.
 */
using System.Collections.Generic;

namespace ObjectVolumeController.AudioPlayers
{
    public class AudioPlayerGrabbable : AudioPlayerTypeBase
    {
        public List<GrabbableObject> items;

        public AudioPlayerGrabbable(string name) : base(name) 
        {
            items = new List<GrabbableObject>();
        }
    }
}
