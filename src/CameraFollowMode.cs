/// <summary>
/// Names two follow modes, Snap and Smooth, valued zero and one.
/// </summary>
public enum CameraFollowMode
{
    Snap = 0,
    Smooth = 1,
}
