/*
 * Event arguments carrying one toolkit MediaElementState value, read-only after construction.
 */
using System;

using Xamarin.CommunityToolkit.UI.Views;

namespace RenraRix.Controls
{
  public class StateRequested : EventArgs
  {
    public MediaElementState State { get; }

    public StateRequested(MediaElementState state)
    {
      State = state;
    }
  }
}
