using System.Collections.Generic;
using RenraRix.ViewModels.Pickers;

namespace RenraRix
{
    /// <summary>
    /// The player pickers the scorecard builds, found again by their ClassId.
    /// </summary>
    public class setCustomListPicker
    {
        public List<CustomListPicker> lstEntry { get; set; } = new List<CustomListPicker>();
    }
}
