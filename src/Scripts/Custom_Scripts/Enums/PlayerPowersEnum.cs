/// <summary>
/// Player power held by PlayerPowersManager; each TimeShift phase turns on the time-shifted-objects
/// camera.
/// </summary>
public enum PlayerPowersEnum
{
    NoneActivated = 0,
    EchoWaves = 1,
    TimeShiftAnomalyPhase = 2,
    TimeShiftSpheresPhase = 3,
    TimeShiftTimeWindowPhase = 4,
}
