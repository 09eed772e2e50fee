namespace RenraRix
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Casts to T, giving null when the object is not a T.
        /// </summary>
        public static T As<T>(this object obj) where T : class
        {
            return obj as T;
        }
    }
}
