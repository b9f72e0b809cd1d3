/// <summary>
/// Lists 35 sound effects numbered consecutively from zero, so each value is the effect's position
/// in the list. Count, valued 35, equals the number of effects before it.
/// </summary>
public enum SFX
{
    Cut1 = 0,
    Cut2 = 1,
    Cut3 = 2,
    Cut4 = 3,
    Cut5 = 4,
    Cut6 = 5,
    Cut7 = 6,
    FailedCut = 7,
    FailedMove = 8,
    Footsteps = 9,
    Move1 = 10,
    Move2 = 11,
    Move3 = 12,
    Move4 = 13,
    ObjectDelete1 = 14,
    ObjectDelete2 = 15,
    ObjectDelete3 = 16,
    OrigamiCollected1 = 17,
    OrigamiCollected2 = 18,
    OrigamiCollected3 = 19,
    PaperMove3 = 20,
    PaperMove4 = 21,
    PaperMove5 = 22,
    PaperTear1 = 23,
    PaperTear2 = 24,
    PaperTear3 = 25,
    PaperTear4 = 26,
    PendingCut = 27,
    StageComplete = 28,
    StageComplete1 = 29,
    StageComplete2 = 30,
    StageComplete3 = 31,
    StageComplete4 = 32,
    TackHit1 = 33,
    TackHit3 = 34,
    Count = 35,
}
