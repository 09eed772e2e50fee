using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The sponsors' adverts on a community's home: one full tile or two half tiles.
    /// </summary>
    public class DisplaySponsor
    {
        public bool IsFullTileActive { get; set; }

        public List<Sponsor> Sponsors { get; set; }
    }
}
