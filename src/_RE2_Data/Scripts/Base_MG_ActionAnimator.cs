/*
 * Shared minigame plumbing for action animators. Entering and leaving a minigame toggles
 * CurrentlyInMinigame and, when a progress hint override is assigned, pushes it into or clears it
 * from the HintManager singleton. Subclasses report completion through IsMGFinished, and
 * CheckEndMG sends the configured end signal to the end logic handler once that returns true.
 * Custom signals go to a separate logic handler ID and are dropped when null or empty.
 */
using UnityEngine;

public abstract class Base_MG_ActionAnimator : ActionAnimatorBase
{
    [SerializeField]
    private string _mgEndSignalValue = string.Empty;

    [SerializeField]
    private ObjectID _mgEndLogicHandler;

    [SerializeField]
    private ObjectID _logicHandlerForCustomSignals;

    [SerializeField]
    private ProgressHint _progressHintOverride;

    protected bool CurrentlyInMinigame;

    /// <summary>
    /// The setter ignores null, so the stored value starts empty and afterwards keeps the last
    /// non-null value assigned.
    /// </summary>
    public string MgEndSignalValue
    {
        get
        {
            return this._mgEndSignalValue;
        }
        set
        {
            if (value == null)
            {
                return;
            }
            this._mgEndSignalValue = value;
        }
    }

    public ObjectID MgEndLogicHandlerID
    {
        get
        {
            return this._mgEndLogicHandler;
        }
        set
        {
            this._mgEndLogicHandler = value;
        }
    }

    public ObjectID LogicHandlerIDForCustomSignals
    {
        get
        {
            return this._logicHandlerForCustomSignals;
        }
        set
        {
            this._logicHandlerForCustomSignals = value;
        }
    }

    public ProgressHint ProgressHintOverride
    {
        get
        {
            return this._progressHintOverride;
        }
        set
        {
            this._progressHintOverride = value;
        }
    }

    protected virtual void SendMinigameCustomSignal(string singnalValue)
    {
        if (string.IsNullOrEmpty(singnalValue))
        {
            return;
        }
        LogicHandler.SendSignalToLogicHandler(this.LogicHandlerIDForCustomSignals, singnalValue);
    }

    public virtual void MinigameEnter()
    {
        this.CurrentlyInMinigame = true;
        if (this._progressHintOverride != null)
        {
            MonoSingleton<HintManager>.Instance.ProgressHintOverrride = this._progressHintOverride;
        }
    }

    public virtual void MinigameExit()
    {
        this.CurrentlyInMinigame = false;
        // This clears the hint manager's override whenever this animator has one configured,
        // whatever the manager holds at that moment.
        if (this._progressHintOverride != null)
        {
            MonoSingleton<HintManager>.Instance.ProgressHintOverrride = null;
        }
    }

    protected virtual void SendEndGameSignal()
    {
        LogicHandler.SendSignalToLogicHandler(this.MgEndLogicHandlerID, this.MgEndSignalValue);
    }

    protected virtual void CheckEndMG()
    {
        if (this.IsMGFinished())
        {
            this.SendEndGameSignal();
        }
    }

    /// <summary>
    /// The default never reports completion, so CheckEndMG sends nothing unless a subclass
    /// overrides this.
    /// </summary>
    protected virtual bool IsMGFinished()
    {
        return false;
    }
}
