/*
 * Adds a venue list, created empty, and a contact id to the base community view.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RenraRix.Common
{
    public class TeamCategoryView : BaseCommunityView
    {
        public IList<Venue> Venues { get; set; }
        public string ContactId { get; set; }
        public TeamCategoryView()
        {
            Venues = new List<Venue>();
        }
    }
}
