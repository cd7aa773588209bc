using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Tlacidlo profilu v scroll paneli (UIScrollPanelHandler ho vytvori pre kazdy profil):
/// ukazuje meno profilu a po stlaceni ho nastavi ako vybrany profil panelu.
/// </summary>
public class UIProfileButtonHolder : MonoBehaviour
{
    [SerializeField]
    private string _profileName = string.Empty;

    [SerializeField]
    private UIScrollPanelHandler _uiScrollPanel;

    public string ProfileName
    {
        get { return _profileName; }
        set
        {
            _profileName = value;
            var label = GetComponentInChildren<TMP_Text>();
            if (label != null)
            {
                label.text = _profileName;
            }
        }
    }

    public UIScrollPanelHandler UIScrollPanel
    {
        get { return _uiScrollPanel; }
        set { _uiScrollPanel = value; }
    }

    void Awake()
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(ProfileButtonPressed);
        }
    }

    public void ProfileButtonPressed()
    {
        if (UIScrollPanel != null)
        {
            UIScrollPanel.CurrentProfile = ProfileName;
        }
    }
}
