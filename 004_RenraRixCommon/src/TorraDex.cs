/*
 * Specializes the custom finder types for TorraDex searches. The input's filters add premier-club,
 * beginner and activity options, and the result is a tree of typed pages of items whose details
 * add club, tag and credential fields. The result classes mirror BaseFinderResult's shape with
 * TorraDex types in place of the base ones.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class TorraDexInputFilters : CustomFinderFilters
    {
        public bool OnlyPremierClubs { get; set; }
        /// <summary>
        /// Nullable, so null stands apart from both true and false, unlike the plain bool
        /// BeginnerFriendly on the details.
        /// </summary>
        public bool? IsBeginnerFriendly { get; set; }
        public List<BEActivityTypes> ClubActivity { get; set; }
    }

    public class TorraDexInput : CustomFinderTypeInput
    {
        /// <summary>
        /// The new modifier hides the base Filters rather than overriding it. The base constructor
        /// fills only the base property with a CustomFinderFilters, so this one starts null, and
        /// code holding the object as a CustomFinderTypeInput reads the base property, not this
        /// one.
        /// </summary>
        public new TorraDexInputFilters Filters { get; set; }
    }

    public class TorraDexTypeItem : CustomFinderBaseItem
    {
        public int IdForAppInternalUseOnly { get; set; }
        public double CurrentUserLatitudeForAppInternalUseOnly { get; set; }
        public double CurrentUserLongitudeForAppInternalUseOnly { get; set; }
        public DateTime DateForAppInternalUseOnly { get; set; }
        public List<TorraDexTypeItem> Children { get; set; }

        public TorraDexTypeDetails Details { get; set; }

        /// <summary>
        /// Only Details is created; Children stays null for leaf items.
        /// </summary>
        public TorraDexTypeItem()
        {
            Details = new TorraDexTypeDetails();
        }
    }

    public class TorraDexTypeDetails : CustomFinderBaseDetails
    {
        public bool IsPremiumClub { get; set; }
        public List<BEActivityTypes> Tags { get; set; }
        public bool BeginnerFriendly { get; set; }
        public bool DisabledFriendly { get; set; }
        public List<string> BECoachingQualifications { get; set; }
        public string DBSCredentialExpiry { get; set; }
        public List<string> GoCredentials { get; set; }

        public TorraDexTypeDetails()
        {
            // Repeats the 'n' that the base constructor has already set, so removing either line
            // leaves the value unchanged.
            RestrictGenderTo = 'n';
        }
    }

    public class TorraDexTypeResult : CustomFinderBaseType
    {
        public List<TorraDexTypeItem> Data { get; set; }

        public TorraDexTypeResult()
        {
            Data = new List<TorraDexTypeItem>();
        }
    }

    public class TorraDexResult : CustomFinderBase
    {
        public List<TorraDexTypeResult> TypeData { get; set; }

        public TorraDexResult()
        {
            TypeData = new List<TorraDexTypeResult>();
        }
    }
}
