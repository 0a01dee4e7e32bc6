namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// The newest app version offered.
    /// </summary>
    public class LatestVersion
    {
    }
}
