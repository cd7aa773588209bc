/*
 * Offers one public method per story point that jumps the current profile to that scene. Each
 * method writes a scene name into the profile's UnityScene, saves the profile, then loads the
 * "Loading" scene, so the saved profile already holds the target when the scene changes. Nothing
 * happens when no profile is current. The component deactivates its own GameObject in Awake, so it
 * stays hidden until other code enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenuCheat : MonoBehaviour
{
    public MainMenuCheat()
    {
    }

    private void Awake()
    {
        // The object is switched off as soon as it wakes, whatever its active state in the scene.
        gameObject.SetActive(false);
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    // Intro scene
    public void Intro()
    {
        // With no current profile, the method does nothing: no save and no scene change.
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Introduction";
            // The save comes before LoadScene, so the chosen scene name is stored before the
            // current scene is replaced.
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }

    // Chapter 1
    public void CH1()
    {
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Chapter1";
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }

    // Chapter 2
    public void CH2()
    {
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Chapter2";
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }

    // Chapter 3a
    public void CH3a()
    {
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Chapter3a";
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }

    // Chapter 3b
    public void CH3b()
    {
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Chapter3b";
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }

    // Chapter 4
    public void CH4()
    {
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Chapter4";
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }

    // Chapter 5
    public void CH5()
    {
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Chapter5";
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }

    // Chapter 5b
    public void CH5B()
    {
        // This method follows the same guard, save and load steps as the other methods; only the
        // stored scene name differs.
        if(ProfileManager.Instance.CurrentProfile != null)
        {
            ProfileManager.Instance.CurrentProfile.UnityScene = "Chapter6";
            ProfileManager.Instance.saveProfile();
            SceneManager.LoadScene("Loading");
        }
    }
}
