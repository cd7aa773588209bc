/// <summary>
/// Snaps, immediate triggers or ordinary triggers; SetSnaps is the default 0.
/// </summary>
public enum SetPhasesOnActionAnimatorEnum
{
    SetSnaps = 0,
    SetImmediateTriggers = 1,
    SetOrdinaryTriggers = 2,
}
