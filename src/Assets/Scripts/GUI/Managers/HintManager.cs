/*
 * Shows progress hints in levels. The active hint is the first one in the ProgressHint holder (the
 * override holder when set) that still has an unmet value node, and each of its localization keys
 * gets one button in the panel. After stage loading, the manager listens to value graph changes;
 * when a different hint becomes current, the hint button opens after HintTimeForNextHint seconds.
 * Pressing it shows the text of the current level and, if more keys remain, runs an hourglass on
 * the next button before unlocking it. Text panels close by themselves after a delay that grows
 * with the text length.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manager ktory sa pouziva na vypisovanie hintov.
/// </summary>
public class HintManager : AnimatorUIManager<HintManager>
{
	/// <summary>
	/// Seconds of display per character; showText multiplies it by the text length and the
	/// localisation group multiplier, so 100 characters at multiplier 1 stay open 8.5 seconds.
	/// </summary>
	public const float TimePerChar = 0.085f;

	#region SERIALIZE FIELD

	[SerializeField]
	private ProgressHint _progressHint;
	[SerializeField]
	private ProgressHint _progressHintOverride;
	[SerializeField]
	private GameObject _panelButton;
	[SerializeField]
	private GameObject _button;
	[SerializeField]
	private ValueGraph _valueProgressGraph;
	/// <summary>
	/// Wait before the second key unlocks; GetTimeByLevel uses it only at level 1 and uses
	/// _hintMoreThanSecondLevelTime for every later level.
	/// </summary>
	[SerializeField]
	private float _hintSecondLevelTime = 60f;
	[SerializeField]
	private float _hintMoreThanSecondLevelTime = 30f;
	/// <summary>
	/// Delay between a new hint becoming current and the hint button opening, used by NewHintTimer.
	/// </summary>
	[SerializeField]
	private float _hintTimeForNextHint = 30f;
	[SerializeField]
	private BaseAnimationUI _panelHintButton;
	[SerializeField]
	private BaseAnimationUI _panelMagicColor;
    #endregion
    

    private GameObject Button
	{
		get { return _button; }
		set { _button = value; }
	}
	private BaseAnimationUI PanelHintButton
	{
		get { return _panelHintButton; }
		set { _panelHintButton = value; }
	}
	private BaseAnimationUI PanelMagicColor
	{
		get { return _panelMagicColor; }
		set { _panelMagicColor = value; }
	}
	private GameObject PanelButton
	{
		get { return _panelButton; }
		set { _panelButton = value; }
	}
	/// <summary>
	/// Button instances are created once in Init, one per possible key; button j stands for key j
	/// of the current hint.
	/// </summary>
	private System.Collections.Generic.List<GameObject> _panelButtons = new System.Collections.Generic.List<GameObject>();
	private System.Collections.Generic.List<GameObject> PanelButtons
	{
		get { return _panelButtons; }
		set { _panelButtons = value; }
	}
	

	public ProgressHint ProgressHints
	{
		get { return _progressHint; }
		set { _progressHint = value; }
	}

	public ProgressHint ProgressHintOverrride
	{
		get { return _progressHintOverride; }
		set { _progressHintOverride = value; }
	}

	public ValueGraph ValueProgressGraph
	{
		get { return _valueProgressGraph; }
		set { _valueProgressGraph = value; }
	}

	public float HintMoreThanSecondLevelTime
	{
		get { return _hintMoreThanSecondLevelTime; }
		// The setters clamp values to zero or more; values set in the inspector bypass this clamp.
		set { _hintMoreThanSecondLevelTime = Mathf.Max(0, value); }
	}

	public float HintTimeForNextHint
	{
		get { return _hintTimeForNextHint; }
		set { _hintTimeForNextHint = Mathf.Max(0, value); }
	}

	public float HintSecondLevelTime
	{
		get { return _hintSecondLevelTime; }
		set { _hintSecondLevelTime = Mathf.Max(0, value); }
	}

	/// <summary>
	/// Starts at 1 and counts unlocked keys; pressing the hint button shows key CurrentHintLevel -
	/// 1.
	/// </summary>
	private int _currentHintLevel = 1;
	public int CurrentHintLevel
	{
		get
		{
			return _currentHintLevel;
		}
		private set
		{
			_currentHintLevel = value;
		}
	}


	/// <summary>
	/// Hint whose buttons are laid out. prepareGUI skips the layout while this equals the hint it
	/// finds, so setting it to null forces a rebuild.
	/// </summary>
	private Hint _currentHint;
	public Hint CurrentHint
	{
		get
		{
			return _currentHint;
		}
		private set
		{
			_currentHint = value;
		}
	}

    public string NewHintAudioItem = "ui_new_hint_S";
    public string HintPressedAudioItem = "ui_text_hint_S";

	/// <summary>
	/// Number of button instances created. A hint with more keys than this would index past
	/// PanelButtons in prepareGUI.
	/// </summary>
	[SerializeField]
	private int maxHints = 4;

    #region AnimatorUIManager

    public override void Init()
	{
		base.Init();
        StageManager.Instance.LoadingFinishedEvent += Instance_LoadingFinishedEvent;
		// The hash must exist before createButtonInstances runs, because that method sets this
		// animator parameter on every button after the first.
		SwitchParamClTrans = Animator.StringToHash(StringSwitchParamClTrans);
		createButtonInstances();

	}

	public override void Start()
	{
		base.Start();
		PanelHintButton.gameObject.SetActive(MonoSingleton<ProfileManager>.Instance.CurrentProfile.HintsEnable);
		if (MonoSingleton<ProfileManager>.Instance.CurrentProfile.HintsEnable)
		{
			activateGUI();
		}
		else
		{
			deactivateGUI();
		}
	}

	public void panelHintButtonEnabled(bool enabled)
	{
		PanelHintButton.gameObject.SetActive(enabled);
		if (!enabled)
		{
			clearGuiForNextHint();
			deactivateGUI();
		}
		else
		{
			// Stopping all coroutines cancels pending timers. Clearing CurrentHint makes
			// prepareGUI lay out the buttons again, even if the same hint is still current.
			StopAllCoroutines();
			CurrentHint = null;
			activateGUI();
			prepareGUI();
			if (CurrentHint != null && CurrentHint.localizationKeys.Count > 0)
			{
				StartCoroutine(NewHintTimer());
			}
		}
	}

	/// <summary>
	/// Buttons after the first start locked and half transparent. Passing i + 1 as the index speeds
	/// up their wheels, so the fourth button turns four times as fast.
	/// </summary>
	private void createButtonInstances(){
		for (int i = 0; i < maxHints; i++)
		{
			var obj = Instantiate(Button);
			obj.transform.SetParent(PanelButton.transform);
			obj.transform.localScale = GeneralMath.VECTOR3_ONE;
			if (i > 0)
			{
				obj.GetComponentInChildren<Button>().interactable = false;
				obj.GetComponent<Animator>().SetBool(SwitchParamClTrans, true);
				transparencyAndRotating(obj, 0.5f, false, i + 1);
			}

			var comp = obj.GetComponentInChildren<HintButtonHolder>();
			obj.GetComponent<RotatingHourGlass>().enabled = false;
			comp.LevelHint = i;
			comp.setTextOnButton();
			PanelButtons.Add(obj);
		}

	}
	private void Instance_LoadingFinishedEvent()
    {
        // The graph is subscribed only after loading, so value changes during loading do not start
        // hint timers.
        ValueProgressGraph.ValueNodeChanged += _checkNewHintAvaible;
        prepareGUI();
        if (CurrentHint != null && CurrentHint.localizationKeys.Count > 0)
        {
            StartCoroutine(NewHintTimer());
        }
    }

    public override void OnDestroy()
    {

        base.OnDestroy();
        ValueProgressGraph.ValueNodeChanged -= _checkNewHintAvaible;
    }

    /// <summary>
    /// Reacts only when a node turns true. A new current hint with text resets the GUI and starts
    /// the delay before the hint button opens; its buttons are laid out later by prepareGUI. When
    /// no hint with text remains, the GUI is only cleared.
    /// </summary>
    private void _checkNewHintAvaible(ValueNode valNode)
    {
        if (Application.isPlaying && valNode.GetValueAsBool)
        {
            Hint hint = getCurrentHint();
            if (CurrentHint != hint && hint != null && hint.localizationKeys.Count > 0)
            {
                clearGuiForNextHint();
                StartCoroutine(NewHintTimer());
            }
            else if (hint == null || hint.localizationKeys.Count == 0)
            {
                clearGuiForNextHint();
            }
        }
    }

	private void clearGuiForNextHint()
	{
		StopAllCoroutines();
		if (PanelHintButton.panelInOpenedState())
		{
			PanelHintButton.DelayedClosePanel(false, true);
		}
		if (panelInOpenedState())
		{
			DelayedClosePanel(false, true);
		}
		// The flag is reset here because a stopped NewHintLevelTimer never reaches its own reset.
		NewHintLevelTimerInProgress = false;
	}
	
	public override void showText(LocalisationKey item)
	{
		if (string.IsNullOrEmpty(item.LocalKey))
			return;

		// The coroutine is stopped and started by name, so an earlier close delay is replaced
		// instead of closing the new text too early.
		StopCoroutine("DelayedClose");
		changeTextKey(item);
		OpenAnimationPanel(true);
		StartCoroutine("DelayedClose", GetCurrentLengthOfText() * TimePerChar * MonoSingleton<LocalisationManager>.Instance.getMultiplicatorTextByCurrentGroup());
        // The sound plays only when the panel does not report the opened state after the open
        // call.
        if (!panelInOpenedState())
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(HintPressedAudioItem);
        }
	}

	public override void hideText()
	{
		if (!panelIsActive())
			return;

		if (!panelInClosedState())
		{
			StopCoroutine("DelayedClose");
			DelayedClosePanel(false, true);
		}
	}

	#endregion

    #region Basic Methods

	private bool NewHintLevelTimerInProgress = false;
    /// <summary>
    /// Lays out buttons only when the current hint differs from CurrentHint. Key j uses button j.
    /// The first button stays usable; the others are locked and half transparent with index 0, so
    /// their wheel speeds are kept. Unused buttons are hidden, and the level restarts at 1.
    /// </summary>
    public void prepareGUI()
    {
 		Hint hint = getCurrentHint();
		if ( hint != null
			&& CurrentHint != hint
			&& hint.localizationKeys.Count > 0 )
        {
            var progHint = _progressHintOverride == null ? _progressHint : _progressHintOverride;
            for (int i = 0; i < progHint.progressHints.Count; i++)
            {
                if (progHint.progressHints[i] == hint)
                {
                    for (int j = 0; j < progHint.progressHints[i].localizationKeys.Count; j++)
					{
						PanelButtons[j].transform.SetParent(PanelButton.transform);
						PanelButtons[j].transform.localScale = GeneralMath.VECTOR3_ONE;
						if (j > 0)
						{
							PanelButtons[j].GetComponentInChildren<Button>().interactable = false;
							PanelButtons[j].GetComponent<Animator>().SetBool(SwitchParamClTrans, true);
							transparencyAndRotating(PanelButtons[j], 0.5f, false, 0);
                        }
						PanelButtons[j].GetComponent<RotatingHourGlass>().enabled = false;
					}
					deactivateNotNeccesaryButtons(progHint.progressHints[i].localizationKeys.Count);
					CurrentHint = hint;
					CurrentHintLevel = 1;
					break;
				}
			}
		}
	}

	private void deactivateNotNeccesaryButtons(int maxButtons){
		for(int i = 0; i < PanelButtons.Count; i ++){
			// Buttons with an index of maxButtons or higher are moved off screen; with 2 keys and
			// 4 buttons, buttons 2 and 3 are moved.
			if(i > maxButtons - 1){
				PanelButtons[i].transform.SetParent(OutOfRenderPanel);
				PanelButtons[i].GetComponent<RectTransform>().localPosition = Vector3.zero;
				transparencyAndRotating(PanelButtons[i], 0.5f, false, 0);
			}
		}
	}

	private Color setAlpha(float alpha, Color color){
		var newColor = color;
		newColor.a = alpha;
		return newColor;
	}
	/// <summary>
	/// Returns the first hint, in list order, that has any value node still false. When every node
	/// is true, it returns null and also clears CurrentHint.
	/// </summary>
	private Hint getCurrentHint()
	{
		Hint progressHint = null;
		var progHint = _progressHintOverride == null ? _progressHint : _progressHintOverride;
		for (int i = 0; i < progHint.progressHints.Count; i++)
		{
			for (int j = 0; j < progHint.progressHints[i].valueNodes.Count; j++)
			{
				if (!progHint.progressHints[i].valueNodes[j].GetValueAsBool)
				{
					progressHint = progHint.progressHints[i];
					return progressHint;
				}
			}
		}
		if (progressHint == null)
		{
			CurrentHint = null;
		}

		return progressHint;
	}

	private float GetTimeByLevel(int level)
	{
		return level == 1 ? HintSecondLevelTime : HintMoreThanSecondLevelTime;
	}

	/// <summary>
	/// The flag stops a second timer from starting while one runs. PanelButtons[CurrentHintLevel]
	/// is the next key's button: at level 1 it is button 1, and after the wait the level becomes 2
	/// and hintLevelAvailable unlocks that same button.
	/// </summary>
	private IEnumerator NewHintLevelTimer(float time)
	{
		if (NewHintLevelTimerInProgress == false)
		{
			NewHintLevelTimerInProgress = true;

			transparencyAndRotating(PanelButtons[CurrentHintLevel + 1 - 1], 1f, true, 0);
			PanelButtons[CurrentHintLevel + 1 - 1].GetComponent<BaseAnimationUI>().OpenAnimationPanel(false);
			PanelButtons[CurrentHintLevel + 1 - 1].GetComponent<RotatingHourGlass>().enabled = true;
			setStartRotatingHourGlass(time);
			hourGlassIsOpened = true;
			yield return new WaitForSeconds(time);
			CurrentHintLevel++;
			hintLevelAvailable();

			NewHintLevelTimerInProgress = false;
		}
	}

	private void hintLevelAvailable()
	{
		PanelMagicColor.OpenAnimationPanel(false);
		if (PanelHintButton.gameObject.activeInHierarchy)
		{
			MonoSingleton<AudioManager>.Instance.PlayAudioSound(NewHintAudioItem);
		}
		// After the increment, CurrentHintLevel - 1 points to the button the timer just ran on.
		PanelButtons[CurrentHintLevel - 1].GetComponentInChildren<Button>().interactable = true;
		transparencyAndRotating(PanelButtons[CurrentHintLevel - 1], 1f, true, 0);
		var comp = PanelButtons[CurrentHintLevel - 1].GetComponent<BaseAnimationUI>();
		if (comp.panelIsActive())
		{
			comp.CloseAnimationPanel();
			PanelButtons[CurrentHintLevel - 1].GetComponent<Animator>().SetBool(SwitchParamClTrans, false);
		}
		var compTime = PanelButtons[CurrentHintLevel - 1].GetComponent<RotatingHourGlass>();
		// One last update runs before the hourglass component is disabled.
		compTime.Update();
		compTime.enabled = false;
		hourGlassIsOpened = false;
	}

	/// <summary>
	/// Needs children named TopMediumWheel, BottomMediumWheel and HelpArrow. A nonzero index
	/// multiplies the wheel speeds and sets the wheel indices to 2 * index + 1 and 2 * index + 2,
	/// so index 2 gives 5 and 6. The speed multiplication adds up over repeated calls.
	/// </summary>
	private void transparencyAndRotating(GameObject go, float alpha, bool active, int index = 0)
	{
		var TopMediumWheel = go.transform.Find("TopMediumWheel");
		var BottomMediumWheel = go.transform.Find("BottomMediumWheel");
		var compTop = TopMediumWheel.GetComponent<RotatingSpriteGame>();
		var compBottom = BottomMediumWheel.GetComponent<RotatingSpriteGame>();
		if (index != 0)
		{
			compTop.speed = compTop.speed * index;
			compTop.index = index * 2 + 1;
			compBottom.speed = compBottom.speed * index;
			compBottom.index = index * 2 + 2;
		}

		TopMediumWheel.GetComponent<RotatingSpriteGame>().enabled = active;
		BottomMediumWheel.GetComponent<RotatingSpriteGame>().enabled = active;
		var compImage = TopMediumWheel.GetComponent<Image>();
		var compImage1 = BottomMediumWheel.GetComponent<Image>();
		var compImage2 = go.transform.Find("HelpArrow").GetComponent<Image>();
		compImage.color = setAlpha(alpha, compImage.color);
		compImage1.color = setAlpha(alpha, compImage1.color);
		compImage2.color = setAlpha(alpha, compImage2.color);
	}
	/// <summary>
	/// With three keys and default times: the first press shows key 0 and starts a 60 second timer.
	/// At level 2, a press shows key 1 and starts a 30 second timer. At level 3, key 2 is shown and
	/// no timer starts.
	/// </summary>
	public void HintPressed()
	{
		prepareGUI();
		if (!NewHintLevelTimerInProgress)
		{
			PanelMagicColor.DelayedClosePanel(false, false);
		}

		if (CurrentHint != null)
		{
			showText(CurrentHint.localizationKeys[CurrentHintLevel - 1]);
			if (CurrentHintLevel < CurrentHint.localizationKeys.Count)
			{
				StartCoroutine(NewHintLevelTimer(GetTimeByLevel(CurrentHintLevel)));
			}
		}

	}

	public void showButtonText(int index)
	{
		// The index is used directly, so CurrentHint must be set and the index must be within its
		// keys.
		showText(CurrentHint.localizationKeys[index]);
	}

	private IEnumerator DelayedClose(float time)
	{
		yield return new WaitForSeconds(time);
		DelayedClosePanel(false, true);
	}

	private IEnumerator NewHintTimer()
	{
		yield return new WaitForSeconds(HintTimeForNextHint);
		PanelHintButton.OpenAnimationPanel(true);
		PanelMagicColor.OpenAnimationPanel(false);
		if (PanelHintButton.gameObject.activeInHierarchy)
		{
			MonoSingleton<AudioManager>.Instance.PlayAudioSound(NewHintAudioItem);
		}
	}
	#endregion

	#region HourGlass
	private int SwitchParamClTrans;
	static readonly string StringSwitchParamClTrans = "ClosedTransparency";
	/// <summary>
	/// Resets the hourglass clock; Update then adds frame time to hourGlassElapsedTime while
	/// hourGlassIsOpened is true.
	/// </summary>
	public void setStartRotatingHourGlass(float time)
	{
		hourGlassElapsedTime = 0;
		hourGlassDurationTime = time;
	}
	[HideInInspector]
	public bool hourGlassIsOpened = false;

	[HideInInspector]
	public float hourGlassElapsedTime;
	[HideInInspector]
	public float hourGlassDurationTime;
	public override void Update()
	{
		if (hourGlassIsOpened == true)
		{
			hourGlassElapsedTime = hourGlassElapsedTime + Time.deltaTime;

		}
	}
	#endregion
}
