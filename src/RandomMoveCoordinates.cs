/// <summary>
/// The random move coordinates.
/// </summary>
public enum RandomMoveCoordinates
{
    /// <summary>
    /// The None
    /// </summary>
    None,

    /// <summary>
    /// The XY.
    /// </summary>
    XY,

    /// <summary>
    /// The XZ.
    /// </summary>
    XZ,

    /// <summary>
    /// The YZ.
    /// </summary>
    YZ,

    /// <summary>
    /// The XYZ
    /// </summary>
    XYZ
}
