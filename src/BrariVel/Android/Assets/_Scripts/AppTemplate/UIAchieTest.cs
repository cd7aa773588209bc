/*
 * Debug buttons for achievements: one shows the list, one unlocks the id typed in the input field
 * with the value 100, and one reinitialises persisted data, saves the current scene into the
 * profile and loads the "Loading" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIAchieTest : MonoBehaviour
{
    [SerializeField]
    InputField inputField;

    public void ShowAchie()
    {
        MonoSingleton<AchievementManager>.Instance.showAchievements();
    }

    public void UnlockAchie()
    {
        MonoSingleton<AchievementManager>.Instance.UnlockAchievement(inputField.text, 100);
    }

    public void RestartAchie()
    {
        MonoSingleton<PersistenceManager>.Instance.InitAllBlocks(false, false, false, true, false);
        MonoSingleton<ProfileManager>.Instance.CurrentProfile.UnityScene = SceneManager.GetActiveScene().name;
        MonoSingleton<ProfileManager>.Instance.saveProfile();
        SceneManager.LoadScene("Loading");
    }
}
