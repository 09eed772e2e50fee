/*
 * Defines a finder result as a tree. A BaseFinderResult, which carries Lat and Lng from its base,
 * holds a list of BaseFinderTypeResult, each with a Type, page counts and a list of
 * BaseFinderTypeItem. Each item can nest further items under Children.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class BaseFinderResult : CustomFinderBase
    {
        public List<BaseFinderTypeResult> TypeData { get; set; }

        public BaseFinderResult()
        {
            TypeData = new List<BaseFinderTypeResult>();
        }
    }

    public class BaseFinderTypeResult : CustomFinderBaseType
    {
        public List<BaseFinderTypeItem> Data { get; set; }

        public BaseFinderTypeResult()
        {
            Data = new List<BaseFinderTypeItem>();
        }
    }

    public class BaseFinderTypeItem : CustomFinderBaseItem
    {
        public List<BaseFinderTypeItem> Children { get; set; }
        public BaseFinderTypeDetails Details { get; set; }
        public int IdForAppInternalUseOnly { get; set; }
        public double CurrentUserLatitudeForAppInternalUseOnly { get; set; }
        public double CurrentUserLongitudeForAppInternalUseOnly { get; set; }
        public DateTime DateForAppInternalUseOnly { get; set; }

        /// <summary>
        /// Details is created up front so it can be filled without a null check, while Children is
        /// left null, so a leaf item has no list at all rather than an empty one.
        /// </summary>
        public BaseFinderTypeItem()
        {
            Details = new BaseFinderTypeDetails();
        }
    }

    public class BaseFinderTypeDetails : CustomFinderBaseDetails
    {
    }
}
