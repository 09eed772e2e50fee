/*
 * A signup sheet with a participant limit, a paused flag, the players who signed up, an overflow
 * list and the group members offered for selection. Nothing here moves players between SignedUp
 * and Overflow or checks MaxParticipants.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class SignedUpPlayer
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public DateTime DateSignedUp { get; set; }
    }

    public class SignupSheet
    {
        /// <summary>
        /// All three lists start empty, so a sheet with nobody on it enumerates cleanly.
        /// </summary>
        public SignupSheet()
        {
            this.GroupMembers = new List<SelectListItem>();
            this.SignedUp = new List<SignedUpPlayer>();
            this.Overflow = new List<SignedUpPlayer>();
        }

        public string Id { get; set; }
        public int MaxParticipants { get; set; }
        public string Name { get; set; }
        public bool Paused { get; set; }
        public List<SignedUpPlayer> SignedUp { get; set; }
        public List<SignedUpPlayer> Overflow { get; set; }
        public List<SelectListItem> GroupMembers { get; set; }
    }
}
