/*
 * Describes one option of a select list that can hold its own nested options in SelectList, giving
 * a tree; SelectList starts empty, so leaves have an empty list rather than null.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DependantSelectItem : IDependantSelectItem<DependantSelectItem>
    {
        public string Text { get; set; }
        public string Value { get; set; }
        public bool Selected { get; set; }

        public List<DependantSelectItem> SelectList { get; set; }

        public DependantSelectItem()
        {
            SelectList = new List<DependantSelectItem>();
        }
    }
}
