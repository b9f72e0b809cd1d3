/// <summary>
/// Two music tracks, plus Count, which equals the number of tracks.
/// </summary>
public enum Music
{
    BackgroundNature = 0,
    MainMenu = 1,
    Count = 2,
}
