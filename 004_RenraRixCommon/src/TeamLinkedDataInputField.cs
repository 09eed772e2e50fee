using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A field an activity asks of each team at signup, and the team's answer in FieldValue; Key is
    /// the page's own name for the field's entry.
    /// </summary>
    public class TeamLinkedDataInputField
    {
        public string FieldName { get; set; }
        public string Label { get; set; }
        public bool Required { get; set; }
        public LinkedDataType DataType { get; set; }
        public bool IsMultiSelect { get; set; }
        public List<string> ValidList { get; set; }
        public string Key { get; set; }
        public TeamLinkedDataField FieldValue { get; set; }
    }
}
