/*
 * Wraps one TextMeshProUGUI part of a citation: it reads and sets the text's colour, fills the
 * text from LocalisationManager by key, and shows or hides the whole GameObject. Every colour and
 * text call goes through the TextMeshPro property, which finds the component on first use.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Jedna cast citacie (miesto, hlavny text, autor), ktoru riadi CitationsManager cez CitationTextPartLogicNode:
/// meni jej text, farbu (fading) a zapina / vypina ju.
/// </summary>
public class CitationTextController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _textMeshPro;

    public TextMeshProUGUI TextMeshPro
    {
        get
        {
            // An unassigned field, or one whose component was destroyed, is filled from this
            // GameObject; if none is found, null comes back and the colour and text methods do
            // nothing.
            if (_textMeshPro == null)
            {
                _textMeshPro = GetComponent<TextMeshProUGUI>();
            }
            return _textMeshPro;
        }
        set { _textMeshPro = value; }
    }

    public Color GetCurrentTextMeshProColor()
    {
        // With no text component this reports Color.clear, so the caller gets a transparent colour
        // instead of an exception.
        return TextMeshPro == null ? Color.clear : TextMeshPro.color;
    }

    public void SetCurrentTextMeshProColor(Color color)
    {
        if (TextMeshPro != null)
        {
            TextMeshPro.color = color;
        }
    }

    public void SetText(LocalisationKey key)
    {
        if (TextMeshPro == null || key == null)
        {
            return;
        }
        TextMeshPro.text = MonoSingleton<LocalisationManager>.Instance.ItemPlatformSpecific(key.LocalKey);
    }

    public void CitationPartEnable()
    {
        gameObject.SetActive(true);
    }

    public void CitationPartDisable()
    {
        gameObject.SetActive(false);
    }
}
