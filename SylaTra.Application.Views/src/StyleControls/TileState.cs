namespace SylaTra.Application.Views.StyleControls
{
    /// <summary>
    /// The three looks of a SummaryTile; Normal is the default.
    /// </summary>
    public enum TileState
    {
        Normal,
        Highlight,
        Disabled
    }
}
