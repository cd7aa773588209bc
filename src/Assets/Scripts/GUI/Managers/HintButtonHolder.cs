using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tlacidlo jednej urovne hintu v paneli HintManagera: nesie cislo urovne, ukazuje ho na tlacidle
/// a po stlaceni vypise hint tejto urovne.
/// </summary>
public class HintButtonHolder : MonoBehaviour
{
    [SerializeField]
    private int _levelHint = 0;

    public int LevelHint
    {
        get { return _levelHint; }
        set { _levelHint = Mathf.Max(0, value); }
    }

    void Awake()
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(HintButtonPressed);
        }
    }

    public void setTextOnButton()
    {
        var text = GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = (LevelHint + 1).ToString();
        }
    }

    public void HintButtonPressed()
    {
        var hint = MonoSingleton<HintManager>.Instance.CurrentHint;
        if (hint != null && LevelHint < hint.localizationKeys.Count)
        {
            MonoSingleton<HintManager>.Instance.showButtonText(LevelHint);
        }
    }
}
