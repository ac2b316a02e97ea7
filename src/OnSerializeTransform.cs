/// <summary>
/// This is not a flags enum: All is 4, not OR of the other members.
/// </summary>
public enum OnSerializeTransform
{
    /// <summary>
    /// Only sync the position of the Transform.
    /// </summary>
    OnlyPosition,

    /// <summary>
    /// Only sync the rotation of the Transform.
    /// </summary>
    OnlyRotation,

    /// <summary>
    /// Only sync the scale of the Transform.
    /// </summary>
    OnlyScale,

    /// <summary>
    /// Sync position and rotation.
    /// </summary>
    PositionAndRotation,

    /// <summary>
    /// Sync position, rotation and scale.
    /// </summary>
    All
}
