// Part of the modified ZedGraph that the charts were built on: the marker and rider kinds and the
// markers' event, written here on top of the served ZedGraph package (which lacks them).
namespace ZedGraph
{
    /// <summary>
    /// Which marker pairs a chart shows.
    /// </summary>
    public enum MarkersTypes { None, Vertical, Horizontal, VerticalAndHorizontal }

    /// <summary>
    /// Riders: none, one X shared by every curve (Connected), or one X per curve (Independent).
    /// </summary>
    public enum RidersTypes { None, Connected, Independent }

    public delegate void MarkersDeltaChangedEvent(object sender, MarkersDeltaChanged_EventArgs e);
}
