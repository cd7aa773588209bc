/*
 * Shows a modal dialog with either a question button set or an information button set, and raises
 * its confirm and cancel events to the code that created it. Callers typically instantiate it, set
 * modalType and the texts, then subscribe to the events. The button set is chosen in Start, which
 * Unity runs before the panel's first frame, so a modalType set right after instantiation still
 * applies. Texts are shown through two UISetterLanguage components.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class ModalPanel : MonoBehaviour
{
    public delegate void modalPanelEventHandler();
    public event modalPanelEventHandler modalPanelconfirmClick, modalPanelcancelClick;

    public GameObject modalPanelQuestionButtons, modalPanelInformationButtons;
    public Text modalText;

    public UISetterLanguage TitleSetter;
    public UISetterLanguage TextSetter;

    public ModalType modalType;
    public enum ModalType { QUESTION, INFORMATION };

    /// <summary>
    /// INFORMATION hides the question buttons and shows the information ones, and QUESTION does the
    /// reverse; each branch changes both objects, so only one set stays visible.
    /// </summary>
    void Start()
    {

        if (modalType == ModalType.INFORMATION)
        {
            modalPanelQuestionButtons.gameObject.SetActive(false);
            modalPanelInformationButtons.gameObject.SetActive(true);
        }
        else if (modalType == ModalType.QUESTION)
        {
            modalPanelInformationButtons.gameObject.SetActive(false);
            modalPanelQuestionButtons.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Button handler; raises modalPanelconfirmClick only when something has subscribed, so a click
    /// with no listeners does nothing.
    /// </summary>
    public void confirmClick()
    {
        if (modalPanelconfirmClick != null)
        {
            modalPanelconfirmClick();
        }
    }

    public void cancelClick()
    {
        if (modalPanelcancelClick != null)
        {
            modalPanelcancelClick();
        }
    }

    /// <summary>
    /// Sets the title and body keys and refreshes each setter at once, so the panel shows the
    /// localised strings straight away rather than waiting for a language change.
    /// </summary>
    public void SetNewTexts(LocalisationKey headerKey, LocalisationKey textKey)
    {
        TitleSetter.localKey = headerKey;
        TitleSetter.RefreshText();

        TextSetter.localKey = textKey;
        TextSetter.RefreshText();
    }

    /// <summary>
    /// Shows a literal string: calling NewLocalKey with no key clears the body setter's key, so
    /// RefreshText falls back to showingText.
    /// </summary>
    public void SetModalTextByString(string result)
    {
        TextSetter.showingText = result;
        TextSetter.NewLocalKey();
    }
}
