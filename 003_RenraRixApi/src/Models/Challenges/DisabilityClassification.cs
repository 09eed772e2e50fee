/*
 * A disability class with label and notation; DisabilityAssociation adds the parent labels and
 * notations.
 */
using System.Collections.Generic;

namespace RenraRix.Api.Models.Challenges
{
    public class DisabilityAssociation : DisabilityClassification
    {
        public List<string> ParentLabels { get; set; }
        public List<string> ParentNotations { get; set; }
    }

    public class DisabilityClassification
    {
        public string Label { get; set; }
        public string Notation { get; set; }
        public string DisabilityId { get; set; }
    }
}
