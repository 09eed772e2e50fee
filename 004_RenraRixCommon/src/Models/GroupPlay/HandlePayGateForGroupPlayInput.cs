namespace RenraRix.Common.Models.GroupPlay
{
    /// <summary>
    /// The payment with the signup it pays for: a team signup form or an availability change.
    /// </summary>
    public class HandlePayGateForGroupPlayInput
    {
        public GroupPlayInput GroupPlayInput { get; set; }
        public MovePlayers MovePlayersInput { get; set; }
        public ProcessPayGateInputForGroupPlay PayGateInput { get; set; }
    }
}
