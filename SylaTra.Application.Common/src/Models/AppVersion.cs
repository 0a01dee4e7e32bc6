namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// App version.
    /// </summary>
    public class AppVersion
    {
        /// <summary>
        /// Gets or sets the minimum version.
        /// </summary>
        /// <value>The minimum version.</value>
        public string MinimumVersion { get; set; }

        /// <summary>
        /// Gets or sets the latest version.
        /// </summary>
        /// <value>The latest version.</value>
        public LatestVersion LatestVersion { get; set; }
    }
}
