/*
 * Input for moving a set of players on a signup sheet, nested under MovePlayersInputModel by
 * MovePlayersInputObject.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class MovePlayersInputModel
    {
        public MovePlayersInputModel()
        {
            // PlayersToMove starts empty, so an input with no players yields an empty list rather
            // than null.
            PlayersToMove = new List<string>();
        }

        public string RavenId { get; set; }

        public string UserName { get; set; }

        public string Slug { get; set; }

        public string SignupSheetId { get; set; }

        public IList<string> PlayersToMove { get; set; }

        /// <summary>
        /// An int that defaults to 0 when not set.
        /// </summary>
        public int ModalId { get; set; }

        public string Source { get; set; }
    }

    public class MovePlayersInputObject
    {
        public MovePlayersInputModel MovePlayersInputModel { get; set; }
    }
}
