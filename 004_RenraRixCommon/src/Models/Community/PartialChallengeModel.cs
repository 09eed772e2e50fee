/*
 * Describes a challenge for a list cell: its id and name, kind and measurement enums, permission
 * and favourite flags, header media links, and schedule, capacity and price data. Dates, times,
 * attendance and remaining spots arrive as ready-made strings, while Price is a double shown with
 * CurrencySymbol. ListChallengesPartialModel groups these into its current, own and finished
 * lists.
 */
namespace RenraRix.Common.Models.Community
{
    /// <summary>
    /// One challenge as a list item. ScorePropertyName is the unit label of its results.
    /// </summary>
    public class PartialChallengeModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public ChallengeMeasurementType ChallengeMeasurementType { get; set; }

        public ChallengeType ChallengeType { get; set; }

        public string ScorePropertyName { get; set; }

        public bool MustUploadMedia { get; set; }

        public bool CanApproveResults { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsFavorite { get; set; }

        public string HeaderImageUrl { get; set; }

        public string HeaderVideoUrl { get; set; }

        public string Date { get; set; }

        public string Time { get; set; }

        public string GroupPlayDate { get; set; }

        public string Deadline { get; set; }

        public string AttendingCount { get; set; }

        public string RemainingSpot { get; set; }

        public double Price { get; set; }

        public string CurrencySymbol { get; set; }
    }
}
