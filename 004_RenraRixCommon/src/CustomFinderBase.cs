/*
 * Supplies the shared building blocks for finder requests and responses: base classes for the
 * result tree, schedule, offer and detail records, the filter and input objects a search is
 * described with, and a CustomFinderOutput tree of the same shape. A request is a
 * CustomFinderTypeInput holding its Types, paging values and a CustomFinderFilters. A response is
 * a list of typed pages of items, each item with details. The BaseFinder and TorraDex classes
 * reuse these bases and add their own members.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// Plain bounds with no check between them; both default to 0, and nothing stops MinAge
    /// exceeding MaxAge.
    /// </summary>
    public class CustomFinderBaseAgeRange
    {
        public int MinAge { get; set; }
        public int MaxAge { get; set; }
    }

    public class CustomFinderBase
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public class CustomFinderBaseType
    {
        public string Type { get; set; }
        public int TotalPages { get; set; }
        public int TotalResults { get; set; }
    }

    /// <summary>
    /// Adds a Days list and a RepeatPeriod to the inherited time fields; Days starts as an empty
    /// list, never null.
    /// </summary>
    public class CustomFinderBaseSchedule : CustomFinderBaseTime
    {
        public List<string> Days { get; set; }
        public string RepeatPeriod { get; set; }

        public CustomFinderBaseSchedule()
        {
            Days = new List<string>();
        }
    }

    public class CustomFinderBaseOffer
    {
        public string Name { get; set; }
        public double? Price { get; set; }
        public string Currency { get; set; }
        public string BookingUrl { get; set; }
        public CustomFinderBaseAgeRange AgeRange { get; set; }
    }

    /// <summary>
    /// Dates and times are held as strings, so their format is whatever the producer writes and
    /// nothing here parses or compares them; only Duration is numeric.
    /// </summary>
    public class CustomFinderBaseTime
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public double Duration { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ClosingDate { get; set; }
        public string ClosingTime { get; set; }
    }

    public class CustomFinderBaseDetails
    {
        public string CommunityName { get; set; }
        public string NetCode { get; set; }
        public string GPCode { get; set; }
        public string OrganizerName { get; set; }
        public string OrganizerDesc { get; set; }
        public string LogoUrl { get; set; }
        public string WebsiteUrl { get; set; }
        public string Sport { get; set; }
        public string PictureUrl2 { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string Instagram { get; set; }
        public int RemainingPlaces { get; set; }
        public int MaxPlaces { get; set; }
        public CustomFinderBaseAgeRange AgeRange { get; set; }

        public string Level { get; set; }
        public char RestrictGenderTo { get; set; }

        public string AttendeeInstructions { get; set; }

        public CustomFinderBaseDetails()
        {
            // A char field would otherwise default to '\0'; setting 'n' here gives every details
            // object, including subclasses, that value until changed.
            RestrictGenderTo = 'n';
        }
    }

    public class CustomFinderFilters
    {
        public string Gender { get; set; }
        public int Age { get; set; }
        public List<string> Disabilities { get; set; }
        public List<string> Days { get; set; }
        /// <summary>
        /// Non-nullable DateTime values, so an unset range reads as DateTime.MinValue rather than
        /// null; Age and Radius likewise read as 0 when unset.
        /// </summary>
        public DateTime TimeRangeStart { get; set; }
        public DateTime TimeRangeEnd { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public int Radius { get; set; }
        public string Sport { get; set; }
        public string PublishType { get; set; }

        /// <summary>
        /// Only the two lists are created; Gender, Sport and PublishType stay null.
        /// </summary>
        public CustomFinderFilters()
        {
            Disabilities = new List<string>();
            Days = new List<string>();
        }
    }

    public class CustomFinderSettingsInput
    {
        public string LoadCode { get; set; }
        public string NetCode { get; set; }
    }

    public class CustomFinderTypeInput
    {
        public List<string> Types { get; set; }
        public List<string> TypesForNums { get; set; }
        public int NumPerPage { get; set; }
        public int PageNum { get; set; }
        public string NetCode { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Virtual, so a subclass can override it; TorraDexInput instead hides it with new, which
        /// behaves differently.
        /// </summary>
        public virtual CustomFinderFilters Filters { get; set; }

        /// <summary>
        /// Types and Filters are created here, but TypesForNums is left null, so readers of it must
        /// handle null.
        /// </summary>
        public CustomFinderTypeInput()
        {
            Types = new List<string>();
            Filters = new CustomFinderFilters();
        }
    }

    public class CustomFinderOutputDetails : CustomFinderBaseDetails
    {
    }

    /// <summary>
    /// Has no constructor, so unlike BaseFinderTypeItem both Details and Children start null.
    /// </summary>
    public class CustomFinderOutputItem : CustomFinderBaseItem
    {
        public List<CustomFinderOutputItem> Children { get; set; }
        public CustomFinderOutputDetails Details { get; set; }
    }

    public class CustomFinderOutputType : CustomFinderBaseType
    {
        public List<CustomFinderOutputItem> Data { get; set; }

        public CustomFinderOutputType()
        {
            Data = new List<CustomFinderOutputItem>();
        }
    }

    public class CustomFinderOutput : CustomFinderBase
    {
        public List<CustomFinderOutputType> TypeData { get; set; }

        public CustomFinderOutput()
        {
            TypeData = new List<CustomFinderOutputType>();
        }
    }
}
