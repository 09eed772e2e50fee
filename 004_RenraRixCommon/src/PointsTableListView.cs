/*
 * View of a community's points tables: active tables, finished tables and point sets, each as
 * select items.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class PointsTableListView : BaseCommunityView
    {
        public List<SelectListItem> PointTables { get; set; }

        public List<SelectListItem> FinishedPointTables { get; set; }

        public List<SelectListItem> PointSets { get; set; }

        /// <summary>
        /// The tables again with the member's favourite flag, matched to PointTables by Id.
        /// </summary>
        public List<PointsTableListItem> TableResults { get; set; }

        /// <summary>
        /// Creates three of the lists empty; TableResults is not created and stays null until
        /// assigned.
        /// </summary>
        public PointsTableListView()
        {
            PointTables = new List<SelectListItem>();
            FinishedPointTables = new List<SelectListItem>();
            PointSets = new List<SelectListItem>();
        }
    }

    public class PointsTableStringObj
    {
        public string Result { get; set; }
    }
}
