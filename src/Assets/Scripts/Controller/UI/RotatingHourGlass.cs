/*
 * Animates an hourglass from the hint manager's elapsed and total timer values. Each frame the
 * progress t = elapsed / duration shrinks the top sand, grows the bottom sand, shortens the middle
 * stream and turns the arrow one full turn clockwise. The stream's width follows the animation
 * curve instead of a straight line.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotatingHourGlass : MonoBehaviour
{
	[SerializeField]
	public RectTransform sandTop;
	[SerializeField]
	public RectTransform sandMiddle;
	[SerializeField]
	public RectTransform sandBottom;
	[SerializeField]
	public RectTransform helpArrow;

	private const float sandTopStart = 1f;
	private const float sandTopEnd = 0f;
	private const float sandBottomStart = 0.2f;
	private const float sandBottomEnd = 1f;
	private const float sandMiddleStart = 1.56f;
	private const float sandMiddleEnd = 1f;
	private const float sandMiddleStartX = 1f;
	private const float sandMiddleEndX = 0.2f;
	private const float helpArrowRotationEnd = -360f;
	private const float helpArrowRotationStart = 0f;

	[SerializeField]
	public AnimationCurve animationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	public void Update()
	{
		float deltaTime = MonoSingleton<HintManager>.Instance.hourGlassElapsedTime;
		float duration = MonoSingleton<HintManager>.Instance.hourGlassDurationTime;

		// Mathf.Lerp clamps t to 0..1, so elapsed time past the duration holds the end pose. For
		// example, t = 0.5 gives top 0.5, bottom 0.6 and middle height 1.28.
		sandTop.localScale = new Vector3(1, Mathf.Lerp(sandTopStart, sandTopEnd, deltaTime / duration), 1);
		sandBottom.localScale = new Vector3(1, Mathf.Lerp(sandBottomStart, sandBottomEnd, deltaTime / duration), 1);
		sandMiddle.localScale = new Vector3(Mathf.Lerp(sandMiddleStartX, sandMiddleEndX, animationCurve.Evaluate(deltaTime / duration)), Mathf.Lerp(sandMiddleStart, sandMiddleEnd, deltaTime / duration), 1);
		helpArrow.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(helpArrowRotationStart, helpArrowRotationEnd, deltaTime / duration));
	}
}
