/// <summary>
/// Observer, ktory sleduje fazu jednoducheho action animatora a da sa nastavit aj na vlastnu fazu
/// (InitObserverByCustomPhaseLogicNode).
/// </summary>
public interface ObserverSimpleAnimator
{
    /// <summary>
    /// Nastavi sledovane objekty tak, ako keby bol animator vo faze customPhase (0..1).
    /// </summary>
    void setObserverByCustomPhase(float customPhase);
}
