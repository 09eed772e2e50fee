// Compile stand-in for the Java.* members of Mono.Android that 002 calls: it does nothing and is not Android.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public Class Class { get; }
        public void Dispose() { }
        /// <summary>
        /// Gives null, as the string conversion does, whereas Mono.Android wraps the value in a
        /// Java object.
        /// </summary>
        public static implicit operator Object(int value) => null;
        public static implicit operator Object(string value) => null;
        public static explicit operator int(Object value) => 0;
    }

    public sealed class Class : Object
    {
        public static Class ForName(string className) => null;
        /// <summary>
        /// Null here, whereas Mono.Android returns the Java class bound to the type.
        /// </summary>
        public static Class FromType(System.Type type) => null;
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) => null;
        public Reflect.Field GetDeclaredField(string name) => null;
    }

    public sealed class Integer : Object
    {
        public static Class Type => null;
    }

    public sealed class String : Object
    {
    }

    public interface ICharSequence
    {
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args) => null;
    }

    public sealed class Field : Java.Lang.Object
    {
        public int GetInt(Java.Lang.Object obj) => 0;
    }
}

namespace Java.Util
{
    public enum CalendarField
    {
        Year,
        Month,
        DayOfMonth,
        HourOfDay,
        Minute
    }

    public class Calendar : Java.Lang.Object
    {
        public long TimeInMillis { get; set; }
        public static Calendar GetInstance(TimeZone zone) => null;
        public void Set(CalendarField field, int value) { }
    }

    public class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default => null;
    }
}
