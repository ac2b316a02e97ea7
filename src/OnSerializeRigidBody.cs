/// <summary>
/// Values run 0 to 2, and All is its own value, not a combination.
/// </summary>
public enum OnSerializeRigidBody
{
    /// <summary>
    /// Only sync velocity.
    /// </summary>
    OnlyVelocity,
    /// <summary>
    /// Only sync angular velocity.
    /// </summary>
    OnlyAngularVelocity,
    /// <summary>
    /// Sync velocity and angular velocity.
    /// </summary>
    All
}
