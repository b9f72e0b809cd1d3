/// <summary>
/// Names three movement states, left, right and idle, valued zero to two.
/// </summary>
internal enum MoveState
{
    MoveLeft = 0,
    MoveRight = 1,
    Idle = 2,
}
