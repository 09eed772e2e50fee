/*
 * Holds a list of SelectListItem values under a Result property.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class SelectListItemsResultObj
    {
        public List<SelectListItem> Result { get; set; }
    }
}
