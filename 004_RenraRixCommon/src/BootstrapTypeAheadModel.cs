/*
 * Holds one option as an id, a label, an extra text value and a selected flag.
 */
namespace RenraRix.Common
{
    public class BootstrapTypeAheadModel
    {
        public string id { get; set; }

        public string label { get; set; }

        public string other { get; set; }
        
        public bool selected { get; set; }
    }
}
