/*
 * Event arguments that carry a single TimeSpan position, set once at construction.
 */
using System;
namespace RenraRix.Controls
{
  public class SeekRequested : EventArgs
  {
    public global::System.TimeSpan Position { get; }

    public SeekRequested(global::System.TimeSpan position)
    {
      Position = position;
    }
  }
}
