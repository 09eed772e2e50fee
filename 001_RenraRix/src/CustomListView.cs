/*
 * List view carrying flags for selection, scrolling, the vertical scroll indicator and automatic
 * height; the first three default to true, IsAutoHeight to false.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class CustomListView : ListView
    {
        public bool IsSelectable { get; set; } = true;
        public bool IsEnableScroll { get; set; } = true;
        public bool IsEnableVerticalScrollIndicator { get; set; } = true;
        public CustomListView() : base()
        {
        }
		public bool IsAutoHeight
		{
			get;set;
		}
    }
}
