/// <summary>
/// The fade in out status.
/// </summary>
public enum FadeInOutStatus
{
    /// <summary>
    /// The In.
    /// </summary>
    In,

    /// <summary>
    /// The Out.
    /// </summary>
    Out,

    /// <summary>
    /// The In and out
    /// </summary>
    InOut,

    /// <summary>
    /// The In out after collision.
    /// </summary>
    In_OutAfterCollision,

    /// <summary>
    /// The In after collision.
    /// </summary>
    InAfterCollision,

    /// <summary>
    /// The Out after collision.
    /// </summary>
    OutAfterCollision,

    /// <summary>
    /// The In out after collision.
    /// </summary>
    InOutAfterCollision
}
