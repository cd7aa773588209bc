/*
 * Sends a bug report from a subject dropdown and a body field through BugReportManager, then shows
 * an information modal. The modal reports success, failure, or that the subject or body was empty.
 * Each modal is instantiated from a prefab, parented under the parent of the UIPanelsManager's
 * UIOpenOnInit panel, and pushed as a panel. Confirming it pops the panel and destroys the
 * instance.
 */
using UnityEngine;
using TMPro;

public class UISendReport : MonoBehaviour
{

    public TMP_Dropdown subject;
    public TMP_InputField bodyText;

    public LocalisationKey MP_BugRepSuccess_HeaderKey;
    public LocalisationKey MP_BugRepSuccess_TextKey;

    public LocalisationKey MP_BugRepEmpty_HeaderKey;
    public LocalisationKey MP_BugRepEmpty_TextKey;

    public LocalisationKey MP_BugRepFail_HeaderKey;
    public LocalisationKey MP_BugRepFail_TextKey;

    public ModalPanel ModalPanelPrefab;
    private ModalPanel ModalPanelInstance;

    public Animator modalPanelSendBugReport;
    private Animator modalPanelSuccessAnim;
    private Animator modalPanelFailAnim;
    private Animator modalPanelEmptyStringsAnim;


    /// <summary>
    /// Nothing happens if either field reference is null. The subject is taken from the dropdown's
    /// caption text. On success the body is cleared, and modalPanelSendBugReport is passed to
    /// OpenPanel_PUSH as a second argument.
    /// </summary>
    public void sendBugReport()
    {
        if (subject != null && bodyText != null)
        {
            if (!string.IsNullOrEmpty(subject.captionText.text) && !string.IsNullOrEmpty(bodyText.text))
            {
                if (MonoSingleton<BugReportManager>.Instance.sendEmail(bodyText.text, subject.captionText.text))
                {
                    bodyText.text = string.Empty;

                    ModalPanelInstance = Instantiate<ModalPanel>(ModalPanelPrefab, MonoSingleton<UIPanelsManager>.Instance.UIOpenOnInit.gameObject.transform.parent, false);
                    // Set right after instantiation, before the panel's Start runs, so the
                    // information buttons are the ones shown.
                    ModalPanelInstance.modalType = ModalPanel.ModalType.INFORMATION;
                    ModalPanelInstance.SetNewTexts(MP_BugRepSuccess_HeaderKey, MP_BugRepSuccess_TextKey);

                    ModalPanelInstance.modalPanelconfirmClick += ModalPanelInstance_General_confirm;

                    MonoSingleton<UIPanelsManager>.Instance.OpenPanel_PUSH(ModalPanelInstance.GetComponent<Animator>(), modalPanelSendBugReport);
                }
                else
                {
                    ModalPanelInstance = Instantiate<ModalPanel>(ModalPanelPrefab, MonoSingleton<UIPanelsManager>.Instance.UIOpenOnInit.gameObject.transform.parent, false);
                    ModalPanelInstance.modalType = ModalPanel.ModalType.INFORMATION;
                    ModalPanelInstance.SetNewTexts(MP_BugRepFail_HeaderKey, MP_BugRepFail_TextKey);

                    ModalPanelInstance.modalPanelconfirmClick += ModalPanelInstance_General_confirm;

                    MonoSingleton<UIPanelsManager>.Instance.OpenPanel_PUSH(ModalPanelInstance.GetComponent<Animator>());
                }
            }
            else
            {
                ModalPanelInstance = Instantiate<ModalPanel>(ModalPanelPrefab, MonoSingleton<UIPanelsManager>.Instance.UIOpenOnInit.gameObject.transform.parent, false);
                ModalPanelInstance.modalType = ModalPanel.ModalType.INFORMATION;
                ModalPanelInstance.SetNewTexts(MP_BugRepEmpty_HeaderKey, MP_BugRepEmpty_TextKey);

                ModalPanelInstance.modalPanelconfirmClick += ModalPanelInstance_General_confirm;

                MonoSingleton<UIPanelsManager>.Instance.OpenPanel_PUSH(ModalPanelInstance.GetComponent<Animator>());
            }
        }
    }

    /// <summary>
    /// Unsubscribes first so the handler is not left attached to this instance, pops the modal
    /// panel, and schedules destruction 3 seconds later. The field only tracks the most recent
    /// modal, and it is cleared here.
    /// </summary>
    private void ModalPanelInstance_General_confirm()
    {
        ModalPanelInstance.modalPanelconfirmClick -= ModalPanelInstance_General_confirm;

        MonoSingleton<UIPanelsManager>.Instance.ClosePanel_POP();

        Destroy(ModalPanelInstance.gameObject, 3f);
        ModalPanelInstance = null;
    }
}
