/*
 * Re-anchors this RectTransform to the left middle, right middle or centre of its parent, or
 * stretches it over the whole parent. Each anchor method first calls OnDestroy, which removes both
 * orientation handlers from DeviceOrientationManager. It then sets the anchors and zeroes the
 * anchored position and size delta. The object also changes its sibling order when the pause menu
 * opens or closes.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class TutorialHandAnimsRoot : MonoBehaviour
{
    public void REFLNODE_SetAnchorLeft(float offsetX = 0.0f, float offsetY = 0.0f)
    {
        // Removing a handler that is not subscribed from an event has no effect, so this call is
        // harmless when nothing is attached.
        OnDestroy();
        RectTransform TransformForAnchor = transform as RectTransform;

        // Equal anchors make a point at the parent's left edge, halfway up. With a zero size delta
        // the rect has no size, so children lay out around that point.
        TransformForAnchor.anchorMin = new Vector2(0.0f, 0.5f);
        TransformForAnchor.anchorMax = new Vector2(0.0f, 0.5f);

        float x_cord = 0.0f;
        float y_cord = 0.0f;

        TransformForAnchor.anchoredPosition = new Vector2(x_cord, y_cord);
        TransformForAnchor.sizeDelta = Vector2.zero;
    }   
    //---------------------------------------------------------
    private void inventoryOffsetChange(ScreenOrientation orientation)
    {
        // Other orientations leave the anchoring unchanged.
        if(orientation == ScreenOrientation.LandscapeLeft)
        {
           REFLNODE_SetAnchorLeft(70, 0);
        }

        else if(orientation == ScreenOrientation.LandscapeRight)
        {
           REFLNODE_SetAnchorLeft(0, 0);
        }  
    }
    //---------------------------------------------------------
    void OnDestroy()
    {
        MonoSingleton<DeviceOrientationManager>.Instance.landScapeOrientation -= inventoryOffsetChange;
        MonoSingleton<DeviceOrientationManager>.Instance.landScapeOrientation -= powerButtonOffsetChange;
    }
    //---------------------------------------------------------
    public void REFLNODE_SetAnchorRight(float offsetX = 0.0f, float offsetY = 0.0f)
    {
        OnDestroy();

        RectTransform TransformForAnchor = transform as RectTransform;

        TransformForAnchor.anchorMin = new Vector2(1.0f, 0.5f);
        TransformForAnchor.anchorMax = new Vector2(1.0f, 0.5f);

        float x_cord = 0.0f;
        float y_cord = 0.0f;

        TransformForAnchor.anchoredPosition = new Vector2(x_cord, y_cord);
        TransformForAnchor.sizeDelta = Vector2.zero;
    }
    //---------------------------------------------------------
    private void powerButtonOffsetChange(ScreenOrientation orientation)
    {
        if (orientation == ScreenOrientation.LandscapeLeft)
        {
            REFLNODE_SetAnchorRight(0, 0);
        }

        else if (orientation == ScreenOrientation.LandscapeRight)
        {
            REFLNODE_SetAnchorRight(64*-1, 0);
        }
    }
    //---------------------------------------------------------
    public void REFLNODE_SetAnchorCenter(float offsetX = 0.0f, float offsetY = 0.0f)
    {
        OnDestroy();

        RectTransform TransformForAnchor = transform as RectTransform;

        TransformForAnchor.anchorMin = new Vector2(0.5f, 0.5f);
        TransformForAnchor.anchorMax = new Vector2(0.5f, 0.5f);

        float x_cord = 0.0f;
        float y_cord = 0.0f;

        TransformForAnchor.anchoredPosition = new Vector2(x_cord, y_cord);
        TransformForAnchor.sizeDelta = Vector2.zero;
    }

    public void REFLNODE_SetAnchorCenterWhole(float offsetX = 0.0f, float offsetY = 0.0f)
    {
        OnDestroy();

        RectTransform TransformForAnchor = transform as RectTransform;

        // Anchors at the parent's corners with a zero size delta and position, so the rect exactly
        // covers the parent.
        TransformForAnchor.anchorMin = new Vector2(0.0f, 0.0f);
        TransformForAnchor.anchorMax = new Vector2(1.0f, 1.0f);

        float x_cord = 0.0f;
        float y_cord = 0.0f;

        TransformForAnchor.anchoredPosition = new Vector2(x_cord, y_cord);
        TransformForAnchor.sizeDelta = Vector2.zero;
    }

    //---------------------------------------------------------
    private void Awake()
    {
        MonoSingleton<PauseMenuManager>.Instance.PauseMenuChangedEvent += Instance_PauseMenuChangedEvent;
    }
    //---------------------------------------------------------
    void Instance_PauseMenuChangedEvent(bool pauseMenuShowed)
    {
        if (pauseMenuShowed)
        {
            // Unity UI draws later siblings over earlier ones, so the first sibling goes behind
            // the pause menu and the last sibling comes back on top.
            gameObject.transform.SetAsFirstSibling();
        }
        else 
        {
            gameObject.transform.SetAsLastSibling();
        }
    }
}
