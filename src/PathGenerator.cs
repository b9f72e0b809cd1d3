/// <summary>
/// Declares a parameterless end callback type and enums for endpoint, orientation, state and wrap
/// modes.
/// </summary>
public delegate void OnEndCallback();

public enum eEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT };

public enum eOrientationMode { NODE, TANGENT };

public enum eState { NONE, RESET, STOPPED, ONCE, LOOP };

public enum eWrapMode { ONCE, LOOP }
