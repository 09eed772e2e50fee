namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one MovePlayers request under the MovePlayer property.
    /// </summary>
    public class MovePlayerModel
    {
        public MovePlayers MovePlayer { get; set; }
    }
}
