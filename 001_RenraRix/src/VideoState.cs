/*
 * Video playback states, from STOP through NONE.
 */
namespace RenraRix
{
    public enum VideoState
    {
        STOP,
        RESTART,
        PAUSE,
        PLAY,
        ENDED,
        NONE

    }
}
