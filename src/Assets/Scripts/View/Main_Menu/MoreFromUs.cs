using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoreFromUs : MonoBehaviour
{
	private const string facebookApp = "fb://profile/?id=FACEBOOK_PAGE_ID";
	private const string facebookHtml = "https://www.facebook.com/examplestudio";
	private const string facebookAppAndroid = "fb://page/FACEBOOK_PAGE_ID";
	private const string twitterApp = "twitter://user?user_id=TWITTER_USER_ID";
	private const string twitterHtml = "https://twitter.com/examplestudio";
	private const string youtubeHtml = "https://www.youtube.com/channel/YOUTUBE_CHANNEL_ID";
	private const string instragramApp = "instagram://user?username=examplestudio";
	private const string instagramHtml = "https://www.instagram.com/examplestudio/";

	private bool leftApp = false;

	private const string moreFromUsAndroid = "http://games.example/more-games/";
	private const string moreFromUsIOS = "http://games.example/more-games/";
	private const string moreFromUsSteam = "http://games.example/more-games/";
	private const string privacyPolicyHtml = "http://studio.example/privacy-policy/";

	public void OpenMoreFromUs()
	{
		Application.OpenURL(moreFromUsSteam);
	}

	public void OpenFacebook()
	{
		// Restarting means only the latest link attempt can open its web fallback.
		StopAllCoroutines();
		StartCoroutine(openApplicationOrHtml(facebookAppAndroid, facebookHtml));
	}

	public void OpenInstagram()
	{
		StopAllCoroutines();
		StartCoroutine(openApplicationOrHtml(instragramApp, instagramHtml));
	}

	public void OpenTwitter()
	{
		StopAllCoroutines();
		StartCoroutine(openApplicationOrHtml(twitterApp, twitterHtml));
	}

	public void OpenYouTube()
	{
		Application.OpenURL(youtubeHtml);
	}

	public void OpenPrivacyPolicy()
	{
		Application.OpenURL(privacyPolicyHtml);
	}

	// Pri otvarani aplikacie sa zvysi leftApp na true
	void OnApplicationPause()
	{
		// Any pause callback, whether leaving or returning, counts as having left for another app.
		leftApp = true;
	}

	// ak uzivatel nema nainstalovanu danu app, tak sa skontoroluje, ci neopustil vrazu aplikaciu. Za 1 sekundu by sa mal vojst nainstalovany pre danu HW a tym padom by mal byt aj leftApp = true.
	// Ak nie, tak uzivatel nema nainstalovanu danu app a za 1 sekundu sa otvori HTML verzia v internete.
	IEnumerator openApplicationOrHtml(string app, string callback)
	{
		// Reset before opening so that an earlier pause does not count.
		leftApp = false;

		// Errors from the app link are swallowed; the web fallback still runs after the wait.
		try
		{
			Application.OpenURL(app);
		}
		catch { }

		// One second of scaled time for the app switch to pause this one.
		yield return new WaitForSeconds(1);

		if (leftApp)
		{
			leftApp = false;
		}
		else
		{
			// No pause came within the second, so the web page is opened instead.
			Application.OpenURL(callback);
		}
	}
}
