/// <summary>
/// Values are explicit, so keep them if states are stored or cast as integers.
/// </summary>
internal enum AnimationState
{
    Idle = 0,
    Walking = 1,
    Hopping = 2,
    LookDown = 3,
    Happy = 4,
}
