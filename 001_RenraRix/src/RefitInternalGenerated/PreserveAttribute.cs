/*
 * Declares an internal, sealed attribute with two public bool flags, AllMembers and Conditional,
 * that may be placed on classes, structs, interfaces, enums, delegates, constructors and members;
 * it holds no logic and is excluded from code coverage.
 */
namespace RenraRix.RefitInternalGenerated
{
    using global::System;

    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
