/*
 * A match score card, holding home and away player lists and its rubbers.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ScoreCard
    {
        /// <summary>
        /// Every list starts empty, so a new card can be filled with Add without a null check.
        /// </summary>
        public ScoreCard()
        {
            HomePlayers = new List<string>();
            AwayPlayers = new List<string>();
            Rubbers = new List<Rubber>();
        }

        public List<string> HomePlayers { get; set; }
        public List<string> AwayPlayers { get; set; }
        public List<Rubber> Rubbers { get; set; }
    }
}
