/*
 * Plain player record. Several of its field names match player-data keys that events here read or
 * write, such as diamonds, deviceId, lastPlayedVersion, boughtIapFirstTime and hasBoughtAdFree.
 * inventory starts empty rather than null.
 */
using System.Collections.Generic;

namespace JalveRa
{
	public class CommonPlayer
	{
		public CommonPlayer() 
		{
		}


        public uint v;
        public int vp;
        public int diamonds;
        public string facebookId;
        public string deviceId;
        public string lastPlayedVersion;
        public long synctime;
		public Dictionary<string, int> inventory = new Dictionary<string, int>();
        public bool boughtIapFirstTime;
        public bool hasBoughtAdFree;
		public bool music;
		public bool sound;
	}
}
