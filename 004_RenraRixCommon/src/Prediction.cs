/*
 * Carries two strings, description and place_id, under lowercase property names.
 */
namespace RenraRix.Common
{
    public class Prediction
    {
        public string description { get; set; }
        public string place_id { get; set; }
    }
}
