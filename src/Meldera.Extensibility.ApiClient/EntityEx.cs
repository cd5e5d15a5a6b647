using System.Globalization;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Shared settings for writing entity values into request addresses.
    /// </summary>
    public static class EntityEx
    {
        /// <summary>
        /// The culture in which dates and numbers are written: the invariant culture.
        /// </summary>
        public static CultureInfo Culture
        {
            // Fixes '.' as the decimal separator and culture-free date formats, whatever the
            // machine's culture.
            get { return CultureInfo.InvariantCulture; }
        }
    }
}
