using System.Collections.Generic;

namespace LanviVex.Utils
{
    /// <summary>
    /// Helpers on values of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the values.</typeparam>
    public static class Utils<T>
    {
        /// <summary>
        /// Compare two values, null included.
        /// </summary>
        /// <returns>True if the two values are equal.</returns>
        public static bool AreEqual(T a, T b)
        {
            return EqualityComparer<T>.Default.Equals(a, b);
        }
    }
}
