/*
 * Opens the default mail client through a mailto link with a localized subject and body and no
 * recipient.
 */
using UnityEngine;

public class ThankYouSceneSendEmail : MonoBehaviour  
{
    [SerializeField]
    LocalisationKey bodyKey;

    [SerializeField]
    LocalisationKey subjectKey;

    void SendEmail()
    {
        string email = string.Empty;
        string subject = MyEscapeURL(LocalisationManager.Instance.ItemPlatformSpecific(subjectKey.LocalKey));
        string body = LocalisationManager.Instance.ItemPlatformSpecific(bodyKey.LocalKey);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + MyEscapeURL(body));
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void openDefaultEmailEditor() {
        SendEmail();
    }
}
