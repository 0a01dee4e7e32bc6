namespace SylaTra.Application.Common.Logging
{
    /// <summary>
    /// The levels Log writes at.
    /// </summary>
    public enum Level
    {
        Debug,
        Error
    }
}
