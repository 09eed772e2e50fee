/*
 * Video contracts: a picker returning a file path string, a three-value playback status, and a
 * controller exposing status and duration.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Control.video.FormsVideoLibrary
{

    public interface IVideoPicker
    {
        Task<string> GetVideoFileAsync();
    }

    public enum VideoStatus
    {
        NotReady,
        Playing,
        Paused
    }

    public interface IVideoPlayerController
    {
        /// <summary>
        /// This property is settable, so implementations may store the status that others assign.
        /// </summary>
        VideoStatus Status { get; set; }
        TimeSpan Duration { get; set; }
    }
}
