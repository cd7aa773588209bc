/*
 * Forwards a press of the credits button to the current stage's logic handler as a custom signal
 * event carrying SignalToCurrentStageOnPlayBtn.
 */
using UnityEngine;

public class MainMenu_CreditsBtn : MonoBehaviour
{
    public string SignalToCurrentStageOnPlayBtn = "credits";
    public void CreditsBtn()
    {
        CustomSignalEventData cse = new CustomSignalEventData();
        cse.CustomSignal = SignalToCurrentStageOnPlayBtn;
        MonoSingleton<StageManager>.Instance.CurrentStageControl.LogicHandler.NewEvent(cse);
    }
}
