/*
 * Draws the held item's sprite on its own overlay canvas so it follows the first tracked pointer.
 * HandlingItem_Show starts the display, the CorrectUse and InCorrectUse calls switch between full
 * and dimmed tint, HandlingItem_StopShow hides it, and Update applies that state each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInHandManager : MonoSingleton<ItemInHandManager>
{
    /// <summary>
    /// Dividing white by 1.6 scales every channel, alpha included, to 0.625, so incorrect use looks
    /// darker and partly transparent.
    /// </summary>
    private static UnityEngine.Color TintInCorrect = UnityEngine.Color.white/1.6f;
    private static UnityEngine.Color TintCorrect = UnityEngine.Color.white;

    private static float ItemSizeByScreen = 0.15f;

    private Vector3 Position = new Vector3(0, 0, 0);
    private Vector2 Size = new Vector2(0, 0);
    private bool _currentlyHandling;

    private Image ItemInHandImage;

    private bool _handlingItemCorrectUse;

    public bool HandlingItemCorrectUse
    {
        get { return _handlingItemCorrectUse; }
        private set { _handlingItemCorrectUse = value; }
    }

    private bool CurrentlyHandling
    {
        get { return _currentlyHandling; }
        set { _currentlyHandling = value; }
    }

    public override void Init()
    {
        base.Init();
        Canvas can = new GameObject("ItemInHandCanvas", typeof(Canvas)).GetComponent<Canvas>();
        can.sortingOrder = 1; // make it go front
        can.renderMode = RenderMode.ScreenSpaceOverlay;
        can.pixelPerfect = true;

        ItemInHandImage = new GameObject("ItemInHandImage", typeof(Image)).GetComponent<Image>();
        ItemInHandImage.transform.SetParent(can.transform);
        // Hidden until HandlingItem_Show; from then on Update sets enabled from CurrentlyHandling
        // each frame.
        ItemInHandImage.enabled = false;
    }

    public override void Update()
    {
        base.Update();

        ItemInHandImage.enabled = CurrentlyHandling;

        if (!CurrentlyHandling) return;

        if (HandlingItemCorrectUse)
        {
            ItemInHandImage.color = TintCorrect;
        }
        else
        {
            ItemInHandImage.color = TintInCorrect;
        }

        // The square's side is a share of the screen width, rounded up: a width of 1000 gives 150.
        int size = Mathf.CeilToInt(ResolutionManager.Instance.ScreenWidthSpecial * ItemSizeByScreen);
        Vector3 touch = InputManagerAdvanced.Instance.GetPositionOfFirstInputInfo();
        Size.Set(size, size);
        // Turns the screen position into an offset from the screen centre, e.g. (960, 540) on
        // 1920x1080 becomes (0, 0); Screen.width / 2 is integer division.
        Position.Set(touch.x - Screen.width / 2, touch.y - Screen.height / 2, 0);

        ItemInHandImage.rectTransform.sizeDelta = Size;
        ItemInHandImage.rectTransform.localPosition = Position;
    }

    public void HandlingItem_Show(UnityEngine.Sprite texture, bool startingCorrectUse = false)
    {
        // While an item is shown, further calls are ignored, so the sprite changes only after
        // HandlingItem_StopShow.
        if (CurrentlyHandling) return;
        ItemInHandImage.sprite = texture;
        HandlingItemCorrectUse = startingCorrectUse;
        CurrentlyHandling = true;
    }

    public void HandlingItem_CorrectUse()
    {
        HandlingItemCorrectUse = true;
    }

    public void HandlingItem_InCorrectUse()
    {
        HandlingItemCorrectUse = false;
    }

    public void HandlingItem_StopShow()
    {
        CurrentlyHandling = false;
        HandlingItemCorrectUse = false;
    }
}
