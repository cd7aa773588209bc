/*
 * Handles the pause-menu buttons: resuming, returning to the main menu, and restarting the chapter
 * behind a yes/no modal. Both exits save the profile before loading the Loading scene. The
 * main-menu path sets LoadMainMenu. The restart path first resets chapter state and stores the
 * active scene's name. The restart modal is instantiated under this panel's parent and pushed onto
 * the UI panel stack. It stays in ModalPanelInstance until one of its click handlers clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenuMainPanel : MonoBehaviour
{
	[SerializeField]
	private ModalPanel ModalPanelPrefab;

	private ModalPanel ModalPanelInstance;

	[SerializeField]
	LocalisationKey MP_RestartCHSuccess_HeaderKey;
	[SerializeField]
	LocalisationKey MP_RestartSuccess_TextKey;

	public void continueGame()
	{
		MonoSingleton<PauseMenuManager>.Instance.PauseMenu();
	}

	public void backToMainMenu()
	{
		MonoSingleton<ProfileManager>.Instance.CurrentProfile.LoadMainMenu = true;
		MonoSingleton<ProfileManager>.Instance.saveProfile();
		SceneManager.LoadScene("Loading");
	}
		
	public void restartChapter()
	{
		// Passing false keeps the prefab's local layout under the new parent instead of preserving
		// its world position.
		ModalPanelInstance = Instantiate(ModalPanelPrefab, transform.parent, false);
		ModalPanelInstance.modalType = ModalPanel.ModalType.QUESTION;
		ModalPanelInstance.SetNewTexts(MP_RestartCHSuccess_HeaderKey, MP_RestartSuccess_TextKey);
		ModalPanelInstance.modalPanelconfirmClick += ModalPanelInstance_modalPanelconfirmClick;
		ModalPanelInstance.modalPanelcancelClick += ModalPanelInstance_modalPanelcancelClick;

		MonoSingleton<UIPanelsManager>.Instance.OpenPanel_PUSH(ModalPanelInstance.GetComponent<Animator>());
	}

	private void ModalPanelInstance_modalPanelcancelClick()
	{
		ModalPanelInstance.modalPanelcancelClick -= ModalPanelInstance_modalPanelcancelClick;
		ModalPanelInstance.modalPanelconfirmClick -= ModalPanelInstance_modalPanelconfirmClick;
		MonoSingleton<UIPanelsManager>.Instance.ClosePanel_POP();
		StartCoroutine(WaitAndDestroy(0.5f, ModalPanelInstance.gameObject));
		ModalPanelInstance = null;
	}

	private void ModalPanelInstance_modalPanelconfirmClick()
	{
		ModalPanelInstance.modalPanelconfirmClick -= ModalPanelInstance_modalPanelcancelClick;
		ModalPanelInstance.modalPanelconfirmClick -= ModalPanelInstance_modalPanelconfirmClick;
		Destroy(ModalPanelInstance.gameObject);
		ModalPanelInstance = null;

		MonoSingleton<PersistenceManager>.Instance.ResetChapter();
		MonoSingleton<ProfileManager>.Instance.CurrentProfile.UnityScene = SceneManager.GetActiveScene().name;
		MonoSingleton<ProfileManager>.Instance.saveProfile();

		SceneManager.LoadScene("Loading");
	}

	private IEnumerator WaitAndDestroy(float time, GameObject gameobject)
	{
		float deltaTime = 0.0f;
		while (deltaTime < time)
		{
			// Counting unscaled delta time keeps this timer advancing even at a time scale of 0.
			deltaTime += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		Destroy(gameobject);
	}
}
