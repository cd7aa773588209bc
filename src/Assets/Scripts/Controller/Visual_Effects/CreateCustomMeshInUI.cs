/*
 * Draws the assigned mesh and material through the CanvasRenderer. Show clears the renderer, sets
 * both, then activates the object. Hide clears and deactivates, at once for a zero delay or after
 * a scaled-time wait. Both first cancel a pending delayed hide.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasRenderer))]
public class CreateCustomMeshInUI : MonoBehaviour {

	public CanvasRenderer canvasRederer;
	public Mesh mesh;
	public Material mat;
	
	public void Show()
	{
		StopAllCoroutines();
		canvasRederer.Clear();
		canvasRederer.SetMesh(mesh);
		canvasRederer.SetMaterial(mat, null);
		gameObject.SetActive(true);
	}

	public void Hide(float delay = 0.0f)
	{
		StopAllCoroutines();
		if (delay == 0.0f)
		{
			HideAction();
		}
		else
		{
			StartCoroutine(DelayedHide(delay));
		}
	}

	private void HideAction()
	{
		canvasRederer.Clear();
		gameObject.SetActive(false);
	}

	private System.Collections.IEnumerator DelayedHide(float time)
	{
		yield return new WaitForSeconds(time);
		HideAction();
	}
}
