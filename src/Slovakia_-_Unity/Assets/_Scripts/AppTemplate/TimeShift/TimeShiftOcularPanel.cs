/*
 * Shows the time-shift ocular and its two custom meshes according to the player's power. The
 * anomaly phase shows only the ocular. The spheres phase adds the streams. The time-window phase
 * replaces the streams with the window and opens the rail animation. Any other power hides
 * everything.
 */
using UnityEngine;

public class TimeShiftOcularPanel : MonoBehaviour
{
    public GameObject   TimeShiftOcularGO;

    public CreateCustomMeshInUI TimeShiftOcularStreams;
    public CreateCustomMeshInUI TimeShiftOcularWindow;
    public BaseAnimationUI TimeshiftRailUIAnimator;

    /// <summary>
    /// Starts with everything hidden, so nothing shows until the first power change.
    /// </summary>
    public void Awake()
    {
        if (TimeShiftOcularGO != null)
        {
            TimeShiftOcularGO.SetActive(false);
        }

        if (TimeShiftOcularStreams != null)
        {
            TimeShiftOcularStreams.Hide();
        }

        if (TimeShiftOcularWindow != null)
        {
            TimeShiftOcularWindow.Hide();
        }

        MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
    }

    public void OnDestroy()
    {
        if (MonoSingleton<PlayerPowersManager>.InstanceExists())
        {
            // Removed only while the manager still exists.
            MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
        }
    }

    void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        if (newPower == PlayerPowersEnum.TimeShiftAnomalyPhase)
        {
            if (TimeShiftOcularGO != null)
            {
                TimeShiftOcularGO.gameObject.SetActive(true);
            }

            if (TimeShiftOcularStreams != null)
            {
                TimeShiftOcularStreams.Hide();
            }

            if (TimeShiftOcularWindow != null)
            {
                TimeShiftOcularWindow.Hide();
            }

        }
        else if (newPower == PlayerPowersEnum.TimeShiftSpheresPhase)
        {
            if (TimeShiftOcularGO != null)
            {
                TimeShiftOcularGO.gameObject.SetActive(true);
            }

            if (TimeShiftOcularStreams != null)
            {
                TimeShiftOcularStreams.Show();
            }

            if (TimeShiftOcularWindow != null)
            {
                TimeShiftOcularWindow.Hide();
            }
        }
        else if (newPower == PlayerPowersEnum.TimeShiftTimeWindowPhase)
        {
            // Only this branch uses TimeshiftRailUIAnimator, which has no null check, so it must
            // be assigned whenever this phase can occur.
            if (TimeShiftOcularGO != null)
            {
                TimeShiftOcularGO.gameObject.SetActive(true);
            }

            if (TimeShiftOcularStreams != null)
            {
                // The streams hide with the manager's ClosingEnergyStreamsAfterCorrectSymbol as
                // the argument. The other branches use the parameterless Hide.
                TimeShiftOcularStreams.Hide(MonoSingleton<PlayerPowersManager>.Instance.ClosingEnergyStreamsAfterCorrectSymbol);
            }

            if (TimeShiftOcularWindow != null)
            {
                TimeShiftOcularWindow.Show();
            }
            //---------------------------------------------------------
            TimeshiftRailUIAnimator.OpenAnimationPanel(false);
        }
        else
        {
            if (TimeShiftOcularGO != null)
            {
                TimeShiftOcularGO.gameObject.SetActive(false);
            }

            if (TimeShiftOcularStreams != null)
            {
                TimeShiftOcularStreams.Hide();
            }

            if (TimeShiftOcularWindow != null)
            {
                TimeShiftOcularWindow.Hide();
            }
        }
    }

}
