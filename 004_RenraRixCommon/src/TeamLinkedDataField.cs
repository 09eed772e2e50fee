using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A team's answer to a team field; the value sits in the member of the field's data type.
    /// </summary>
    public class TeamLinkedDataField
    {
        /// <summary>
        /// An empty answer to the field; the caller fills the value of the field's data type.
        /// </summary>
        public TeamLinkedDataField(TeamLinkedDataInputField field)
        {
        }

        public string StringValue { get; set; }
        public int? IntegerValue { get; set; }
        public decimal? DecimalValue { get; set; }
        public DateTime? DateValue { get; set; }
        public bool BooleanValue { get; set; }
        public List<string> ListValue { get; set; }
    }
}
