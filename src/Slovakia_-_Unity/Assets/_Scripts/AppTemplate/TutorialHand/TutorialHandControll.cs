/*
 * Drives a tutorial hand. It plays named clips on its Animation component and starts two ring
 * flipbooks. Once given an index into GameobjectList, it keeps the rings or the finger prints over
 * that object every frame. REFLNODE_StopAnimation stops all of this, clears both tracking flags
 * and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Animation))]
public class TutorialHandControll : MonoBehaviour
{
    public Canvas                   OurCanvas;

    public TutorialRingAnimation    RingAnim1;
    public TutorialRingAnimation    RingAnim2;
    public RectTransform            FingerPrint; //--- Print in UI canvas space
    public RectTransform            FingerPrint2; //--- Print in UI canvas space

    /// <summary>
    /// Once set, tracking runs every frame until REFLNODE_StopAnimation clears it.
    /// </summary>
    private bool                    moveRingsOnGO;
    private int                     moveRingsOnGOIndex;

    private bool                    movePrintOnGO;
    private int                     movePrintOnGOIndex;

    public List<Transform>          GameobjectList = new List<Transform>();
    
    //--------------------------------------------------------- 
    public void StartRing1Anim()
    {
        RingAnim1.StartAnimation();
    }
    //--------------------------------------------------------- 
    public void StartRing2Anim()
    {
        RingAnim2.StartAnimation();
    }
    //--------------------------------------------------------- 
    public void MoveRingsOnGameObject(int index)
    {
        // The index must be valid in GameobjectList, because Update reads it every frame.
        moveRingsOnGO = true;
        moveRingsOnGOIndex = index;
    }
    //--------------------------------------------------------- 
    public void MoveFingerPrintOnGameObject(int index)
    {
        movePrintOnGO = true;
        movePrintOnGOIndex = index;
    }
    //--------------------------------------------------------- 
    void Update()
    {
        if (moveRingsOnGO)
        {
            // Projects the object to screen pixels through the primary camera, then divides by the
            // canvas scale. Example: a screen point of (800, 400) with scaleFactor 2 gives (400,
            // 200). This lands on the object when the elements are anchored at the canvas's
            // bottom-left corner.
            Vector2 screenCoords = RectTransformUtility.WorldToScreenPoint(MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraComponent, GameobjectList[moveRingsOnGOIndex].position);

            // scale it to the canvas
            Vector2 RingPosition = screenCoords / OurCanvas.scaleFactor;

            // change the position of the ui element (e.g. an arrow which should point to the player gameobject)
            (RingAnim1.transform as RectTransform).anchoredPosition = RingPosition;
            (RingAnim2.transform as RectTransform).anchoredPosition = RingPosition;
        }

        if (movePrintOnGO)
        {
            Vector2 screenCoords = RectTransformUtility.WorldToScreenPoint(MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraComponent, GameobjectList[movePrintOnGOIndex].position);

            // scale it to the canvas
            Vector2 RingPosition = screenCoords / OurCanvas.scaleFactor;

            // change the position of the ui element (e.g. an arrow which should point to the player gameobject)
            FingerPrint.anchoredPosition = RingPosition;
            FingerPrint2.anchoredPosition = RingPosition;
        }
    }
    //--------------------------------------------------------- 
    public void REFLNODE_PlayAnimation(string name)
    {
        // Activates first, because an Animation on an inactive object does not play.
        gameObject.SetActive(true);

        Animation   CashedAnimation = GetComponent<Animation>();
        CashedAnimation.Play(name);
    }
    //--------------------------------------------------------- 
    public void REFLNODE_StopAnimation()
    {
        RingAnim1.StopRing();
        RingAnim2.StopRing();

        moveRingsOnGO = false;
        movePrintOnGO = false;

        Animation   CashedAnimation = GetComponent<Animation>();
        CashedAnimation.Stop();

        gameObject.SetActive(false);
    }
}
