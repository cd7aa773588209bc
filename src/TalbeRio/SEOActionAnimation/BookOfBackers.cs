/*
 * A 3D book with three page objects that the player turns by dragging across the screen, while a
 * longer list of texts is spread across their faces. Opening and closing run as coroutines that
 * lerp the front part and the pages between recorded rotations and slot objects, and they scrub
 * both cover Animators as they go. The pages sit in a right stack and a left stack, and
 * CurrentVirtualPage tracks position in PagesContent, moving by two for each completed turn.
 * InitActionAnimation pops the dragged page, UpdateActionAnimation rotates and animates it by drag
 * progress, and FinishingActionAnimation pushes it onto a side and starts Snapping. When one side
 * is down to a single page, the far page is moved across and RefreshPagesContent refills the
 * texts, while BookIsInAnimation blocks new drags during any coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BookOfBackers : ActionAnimatorBase
{
    [Header("Opened Parts")]
    public GameObject OpenedBookTransformForFrontPart;

    /// <summary>
    /// Rotation targets on the right: GiveMeFromRight picks Queue0 for a stack count of 1, Queue1
    /// for 2 and Queue2 for 3, so the top page of a full stack sits in Queue2.
    /// </summary>
    public GameObject OpenedBookRightQueue0;
    public GameObject OpenedBookRightQueue1;
    public GameObject OpenedBookRightQueue2;

    /// <summary>
    /// Left-side targets, read by GiveMeFromLeft with the same count-to-slot mapping.
    /// </summary>
    public GameObject OpenedBookLeftQueue0;
    public GameObject OpenedBookLeftQueue1;
    public GameObject OpenedBookLeftQueue2;

    [Header("Opening Front Back Parts")]
    public Animator FrontDeskAnimator;
    public Animator BackDeskAnimator;

    [Header("Opening")]
    public float OpeningTime = 2.0f;
    public AnimationCurve OpeningCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    /// <summary>
    /// State names on both cover Animators, hashed in Start; the opening/closing state is scrubbed
    /// forward to open and backward to close.
    /// </summary>
    public string CoverOpeningAndClosingState = "DeskOpenClose";
    public string CoverOpenedState = "Opened";
    public string CoverClosedState = "Closed";

    private int IDCoverOpeningAndClosingState;
    private int IDCoverOpenedState;
    private int IDCoverClosedState;

    [Header("Parts of Book")]
    public GameObject FrontPart;

    [Header("Closing")]
    public float ClosingTime = 1.0f;
    public AnimationCurve ClosingCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    [Header("Pages Dynamic")]
    public BookOfBackersPage PagePrefab;
    public Transform PagesParent;

    /// <summary>
    /// These three objects are reused for every entry of PagesContent; they are created in Start
    /// and not destroyed here.
    /// </summary>
    private BookOfBackersPage FirstPageInstance;
    private BookOfBackersPage SecondPageInstance;
    private BookOfBackersPage ThirdPageInstance;

    [Header("AO")]
    public ActionObject BackCoverActionObject;
    public ActionObject FrontCoverActionObject;

    /// <summary>
    /// Local rotations recorded in Start; BookClosing returns the parts to them.
    /// </summary>
    private Quaternion FrontPartStart;
    private Quaternion FirstPageStart;
    private Quaternion SecondPageStart;
    private Quaternion ThirdPageStart;

    /// <summary>
    /// Drag geometry set when a drag begins: the start x, and the distance from it to its mirror
    /// point across the screen centre, which maps to phase 1.
    /// </summary>
    private float StartScreenPosX;
    private float TotalScreenToTravel;

    /// <summary>
    /// The page being dragged. It is popped off its stack when the drag starts and is in neither
    /// stack until FinishingActionAnimation pushes it back.
    /// </summary>
    private BookOfBackersPage ManipulatedPage;

    /// <summary>
    /// World rotations the dragged page moves between: its current slot and the slot it would take
    /// on the other side.
    /// </summary>
    private Quaternion TurnigPageFromQuat;
    private Quaternion TurnigPageToQuat;

    /// <summary>
    /// True while opening, closing or snapping runs; InitActionAnimation refuses to start a drag
    /// then.
    /// </summary>
    private bool BookIsInAnimation;

    // pagesContent manage
    [System.Serializable]
    public class PageDefinition
    {
        public string NonLocalizedContent;
        public LocalisationKey LocalisedContentKey;

        /// <summary>
        /// Returns NonLocalizedContent when no key is set, otherwise the text LocalisationManager
        /// gives for the key's LocalKey.
        /// </summary>
        public string GetContent()
        {
            if (this.LocalisedContentKey == null)
            {
                return NonLocalizedContent;
            }
            else
            {
                return LocalisationManager.Instance.ItemPlatformSpecific(this.LocalisedContentKey.LocalKey);
            }
        }
    }

    /// <summary>
    /// Serialized but hidden from the default inspector. Each entry is one side of a page, and
    /// RefreshPagesContent needs at least six entries when the book opens.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public List<PageDefinition> PagesContent = new List<PageDefinition>();

    /// <summary>
    /// One-based position: the front of the top right-hand page shows
    /// PagesContent[CurrentVirtualPage - 1]. It starts at 1 and changes by two per completed turn.
    /// </summary>
    private int CurrentVirtualPage = 1;
    /// <summary>
    /// The top of each stack is the page that turns next from that side; the three instances are
    /// split between these stacks and ManipulatedPage.
    /// </summary>
    private Stack<BookOfBackersPage> RightStack = new Stack<BookOfBackersPage>();
    private Stack<BookOfBackersPage> LeftStack = new Stack<BookOfBackersPage>();

    private BookStatusEnum BookStatus;
    /// <summary>
    /// Which drag is under way: its direction across the spread and whether it began in the upper
    /// or lower half of the screen, which picks the page animation state.
    /// </summary>
    enum BookStatusEnum
    {
        None                = 0,
        PageFromRightToLeftUp     = 1,
        PageFromRightToLeftDown   = 2,
        PageFromLeftToRightUp     = 3,
        PageFromLeftToRightDown   = 4,
    }

    /// <summary>
    /// Both covers are forced to the end of the closed state. The pages are then created in the
    /// order third, second, first, each placed at the parent's origin with identity rotation, and
    /// that rotation is recorded as its closed rotation.
    /// </summary>
    public override void Start()
    {
        base.Start();
        this.IDCoverOpeningAndClosingState = Animator.StringToHash(CoverOpeningAndClosingState);
        this.IDCoverOpenedState = Animator.StringToHash(CoverOpenedState);
        this.IDCoverClosedState = Animator.StringToHash(CoverClosedState);
        this.FrontDeskAnimator.Play(this.IDCoverClosedState, 0, 1.0f);
        this.BackDeskAnimator.Play(this.IDCoverClosedState, 0, 1.0f);

        this.FrontPartStart = FrontPart.transform.localRotation;

        // Passing true keeps the world position on parenting, but the next two lines then set
        // local position and rotation directly.
        this.ThirdPageInstance = Instantiate(this.PagePrefab, this.PagesParent, true);
        this.ThirdPageInstance.transform.localPosition = Vector3.zero;
        this.ThirdPageInstance.transform.localRotation = Quaternion.identity;

        this.ThirdPageStart = this.ThirdPageInstance.transform.localRotation;
        
        this.SecondPageInstance = Instantiate(this.PagePrefab, this.PagesParent, true);
        this.SecondPageInstance.transform.localPosition = Vector3.zero;
        this.SecondPageInstance.transform.localRotation = Quaternion.identity;

        this.SecondPageStart = this.SecondPageInstance.transform.localRotation;

        this.FirstPageInstance = Instantiate(this.PagePrefab, this.PagesParent, true);
        this.FirstPageInstance.transform.localPosition = Vector3.zero;
        this.FirstPageInstance.transform.localRotation = Quaternion.identity;

        this.FirstPageStart = this.FirstPageInstance.transform.localRotation;
    }

    /// <summary>
    /// Stopping other coroutines first cancels any closing or snap in progress. The stacks are then
    /// rebuilt with FirstPageInstance on top of the right side, and the texts restart from the
    /// beginning of PagesContent whatever page was open before.
    /// </summary>
    public void REFLNODE_OpenBook()
    {
        StopAllCoroutines();
        StartCoroutine(BookOpening());

        CurrentVirtualPage = 1;
        LeftStack.Clear();
        RightStack.Clear();
        RightStack.Push(ThirdPageInstance);
        RightStack.Push(SecondPageInstance);
        RightStack.Push(FirstPageInstance);
        RefreshPagesContent();
    }

    public void REFLNODE_CloseBook()
    {
        StopAllCoroutines();
        StartCoroutine(BookClosing());
    }

    /// <summary>
    /// Rewrites the texts of the stacked pages for the current CurrentVirtualPage. Pages are popped
    /// to reach them and pushed back in reverse, so stack order is unchanged. Three layouts are
    /// handled: the fresh right stack at page 1, and the one-left/two-right and two-left/one-right
    /// layouts produced by the recycling in InitActionAnimation. Any other layout keeps its texts.
    /// </summary>
    private void RefreshPagesContent()
    {
        if (CurrentVirtualPage == 1)
        {
            BookOfBackersPage rst0 = RightStack.Pop();
            BookOfBackersPage rst1 = RightStack.Pop();
            BookOfBackersPage rst2 = RightStack.Pop();

            // Opening layout: First gets entries 0 and 1, Second 2 and 3, Third 4 and 5. A list
            // shorter than six entries throws here.
            rst0.FrontText.text = PagesContent[CurrentVirtualPage - 1].GetContent();
            rst0.BackText.text  = PagesContent[CurrentVirtualPage].GetContent();
            rst1.FrontText.text = PagesContent[CurrentVirtualPage + 1].GetContent();
            rst1.BackText.text  = PagesContent[CurrentVirtualPage + 2].GetContent();
            rst2.FrontText.text = PagesContent[CurrentVirtualPage + 3].GetContent();
            rst2.BackText.text  = PagesContent[CurrentVirtualPage + 4].GetContent();

            RightStack.Push(rst2);
            RightStack.Push(rst1);
            RightStack.Push(rst0);
        }
        else if (CurrentVirtualPage == PagesContent.Count + 1)
        {

        }
        else
        {
            // Layout after a forward recycle. With CurrentVirtualPage 5, the left page gets 2 and
            // 3, the top right page 4 and 5, and the page under it 6 and 7.
            if (LeftStack.Count == 1 && RightStack.Count == 2)
            {
                BookOfBackersPage rst1 = RightStack.Pop();
                BookOfBackersPage rst2 = RightStack.Pop();
                BookOfBackersPage lst0 = LeftStack.Pop();

                lst0.FrontText.text = PagesContent[CurrentVirtualPage - 3].GetContent();
                lst0.BackText.text  = PagesContent[CurrentVirtualPage - 2].GetContent();
                rst1.FrontText.text = PagesContent[CurrentVirtualPage - 1].GetContent();
                rst1.BackText.text  = PagesContent[CurrentVirtualPage].GetContent();
                rst2.FrontText.text = PagesContent[CurrentVirtualPage + 1].GetContent();
                // The last back side is left empty when PagesContent has no entry for it.
                rst2.BackText.text  = CurrentVirtualPage + 2 < PagesContent.Count ? PagesContent[CurrentVirtualPage + 2].GetContent() : string.Empty;

                RightStack.Push(rst2);
                RightStack.Push(rst1);
                LeftStack.Push(lst0);
            }
            else if (LeftStack.Count == 2 && RightStack.Count == 1)
            {
                // Layout after a backward recycle. With CurrentVirtualPage 5, the right page gets
                // 4 and 5, the top left page 2 and 3, and the one under it 0 and 1.
                BookOfBackersPage lst0 = LeftStack.Pop();
                BookOfBackersPage lst1 = LeftStack.Pop();
                BookOfBackersPage rst0 = RightStack.Pop();
                
                rst0.FrontText.text = PagesContent[CurrentVirtualPage - 1].GetContent();
                rst0.BackText.text  = PagesContent[CurrentVirtualPage].GetContent();
                lst0.FrontText.text = PagesContent[CurrentVirtualPage - 3].GetContent();
                lst0.BackText.text  = PagesContent[CurrentVirtualPage - 2].GetContent();
                lst1.FrontText.text = PagesContent[CurrentVirtualPage - 5].GetContent();
                lst1.BackText.text  = PagesContent[CurrentVirtualPage - 4].GetContent();

                LeftStack.Push(lst1);
                LeftStack.Push(lst0);
                RightStack.Push(rst0);
            }
        }
    }

    /// <summary>
    /// Maps the number of pages on the right to the slot rotation of the page at that height;
    /// counts outside 1 to 3 give identity.
    /// </summary>
    private Quaternion GiveMeFromRight(int stackCount)
    {
        if (stackCount == 1)
        {
            return OpenedBookRightQueue0.transform.rotation;
        }
        else if (stackCount == 2)
        {
            return OpenedBookRightQueue1.transform.rotation;
        }
        else if (stackCount == 3)
        {
            return OpenedBookRightQueue2.transform.rotation;
        }
        return Quaternion.identity;
    }

    /// <summary>
    /// Left-side mapping with the same counts as GiveMeFromRight.
    /// </summary>
    private Quaternion GiveMeFromLeft(int stackCount)
    {
        if (stackCount == 1)
        {
            return OpenedBookLeftQueue0.transform.rotation;
        }
        else if (stackCount == 2)
        {
            return OpenedBookLeftQueue1.transform.rotation;
        }
        else if (stackCount == 3)
        {
            return OpenedBookLeftQueue2.transform.rotation;
        }
        return Quaternion.identity;
    }

    /// <summary>
    /// Begins a drag on either cover object. BookStatus is set to None while a coroutine runs or
    /// when the side being turned from is empty, and then the update and finish calls do nothing
    /// for this drag.
    /// </summary>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);
        if (!BookIsInAnimation)
        {
            // Back
            if (from == BackCoverActionObject)
            {
                // Forward recycle: with one page left on the right and more text ahead, the bottom
                // left page moves under it on the right. Example with 10 entries at page 5: left
                // holds two and right one before; left one and right two after, and
                // RefreshPagesContent fills 2–3, 4–5 and 6–7.
                if (RightStack.Count == 1 && CurrentVirtualPage < PagesContent.Count - 1)
                {
                    BookOfBackersPage lst0 = LeftStack.Pop();
                    BookOfBackersPage lst1 = LeftStack.Pop();
                    BookOfBackersPage rst2 = RightStack.Pop();

                    // lst0 is the top left page and lst1 the one beneath it. lst1 goes to the
                    // bottom of the right stack so rst2 stays on top as the next page to turn.
                    RightStack.Push(lst1);
                    RightStack.Push(rst2);
                    LeftStack.Push(lst0);

                    // Rotations jump straight to the slots matching the new stack positions, with
                    // no animation.
                    lst0.transform.rotation = OpenedBookLeftQueue0.transform.rotation;
                    lst1.transform.rotation = OpenedBookRightQueue0.transform.rotation;
                    rst2.transform.rotation = OpenedBookRightQueue1.transform.rotation;

                    RefreshPagesContent();
                }

                if (RightStack.Count > 0)
                {
                    this.StartScreenPosX = InputManagerAdvanced.Instance.CurrentScreenPosition.x;
                    // The end point mirrors the start across the screen centre. Example: width
                    // 1920 and start 1500 give an end of 420 and 1080 pixels to travel, so
                    // dragging to x 420 reaches phase 1.
                    float EndScreenPosX = (float)Screen.width - this.StartScreenPosX;
                    this.TotalScreenToTravel = Mathf.Abs(this.StartScreenPosX - EndScreenPosX);

                    // From is the top right page's slot; To is the slot it will take as the new
                    // top of the left stack.
                    this.TurnigPageFromQuat = GiveMeFromRight(RightStack.Count);
                    this.TurnigPageToQuat = GiveMeFromLeft(LeftStack.Count + 1);

                    // Screen y grows upward, so a start above half height selects the upper
                    // variant.
                    if (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.y > Screen.height / 2)
                    {
                        this.BookStatus = BookStatusEnum.PageFromRightToLeftUp;
                    }
                    else
                    {
                        this.BookStatus = BookStatusEnum.PageFromRightToLeftDown;
                    }

                    this.ManipulatedPage = RightStack.Pop();
                }
                else
                {
                    this.BookStatus = BookStatusEnum.None;
                }
            }
            else if (from == FrontCoverActionObject)
            {
                // Backward recycle, mirroring the forward case. With one page on the left and
                // CurrentVirtualPage above 3, the bottom right page moves under it on the left,
                // and the texts are refilled for the two-left/one-right layout.
                if (LeftStack.Count == 1 && CurrentVirtualPage > 3)
                {
                    BookOfBackersPage rst0 = RightStack.Pop();
                    BookOfBackersPage rst1 = RightStack.Pop();
                    BookOfBackersPage lst2 = LeftStack.Pop();

                    // rst1 goes to the bottom of the left stack so lst2 stays the top left page to
                    // turn.
                    LeftStack.Push(rst1);
                    LeftStack.Push(lst2);
                    RightStack.Push(rst0);

                    rst0.transform.rotation = OpenedBookRightQueue0.transform.rotation;
                    rst1.transform.rotation = OpenedBookLeftQueue0.transform.rotation;
                    lst2.transform.rotation = OpenedBookLeftQueue1.transform.rotation;

                    RefreshPagesContent();
                }

                if (LeftStack.Count > 0)
                {
                    this.StartScreenPosX = InputManagerAdvanced.Instance.CurrentScreenPosition.x;
                    float EndScreenPosX = (float)Screen.width - this.StartScreenPosX;
                    this.TotalScreenToTravel = Mathf.Abs(this.StartScreenPosX - EndScreenPosX);

                    // From is the top left page's slot; To is the slot it will take on top of the
                    // right stack.
                    this.TurnigPageFromQuat = GiveMeFromLeft(LeftStack.Count);
                    this.TurnigPageToQuat = GiveMeFromRight(RightStack.Count + 1);

                    if (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.y > Screen.height / 2)
                    {
                        this.BookStatus = BookStatusEnum.PageFromLeftToRightUp;
                    }
                    else
                    {
                        this.BookStatus = BookStatusEnum.PageFromLeftToRightDown;
                    }

                    this.ManipulatedPage = LeftStack.Pop();
                }
                else
                {
                    this.BookStatus = BookStatusEnum.None;
                }
            }
        }
        else
        {
            // A coroutine is running, so this drag is ignored.
            this.BookStatus = BookStatusEnum.None;
        }
    }

    /// <summary>
    /// Moves the dragged page with the pointer. phase is the horizontal distance travelled toward
    /// the mirror point divided by the total, clamped to 0–1, and it drives both the rotation lerp
    /// and the page Animator state chosen for the drag.
    /// </summary>
    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        switch (this.BookStatus)
        {
            case BookStatusEnum.None:
                break;

            case BookStatusEnum.PageFromRightToLeftUp:
                // Right-to-left drags grow phase as x decreases; the left-to-right cases below use
                // the opposite sign.
                float phase = Mathf.Clamp01( (this.StartScreenPosX - MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.x) / this.TotalScreenToTravel );
                ManipulatedPage.transform.rotation = Quaternion.Lerp(this.TurnigPageFromQuat, this.TurnigPageToQuat, phase);
                // The pairs are RightToLeftUp with IDTopUp, RightToLeftDown with IDBotUp,
                // LeftToRightUp with IDTopDown and LeftToRightDown with IDBotDown; Snapping uses
                // the same pairs.
                ManipulatedPage.UpdatePageAnim(phase, ManipulatedPage.IDTopUp);
                break;

            case BookStatusEnum.PageFromRightToLeftDown:
                float phase2 = Mathf.Clamp01( (this.StartScreenPosX - MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.x) / this.TotalScreenToTravel );
                ManipulatedPage.transform.rotation = Quaternion.Lerp(this.TurnigPageFromQuat, this.TurnigPageToQuat, phase2);
                ManipulatedPage.UpdatePageAnim(phase2, ManipulatedPage.IDBotUp);
                break;

            case BookStatusEnum.PageFromLeftToRightUp:
                float phase3 = Mathf.Clamp01( (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.x - this.StartScreenPosX) / this.TotalScreenToTravel );
                ManipulatedPage.transform.rotation = Quaternion.Lerp(this.TurnigPageFromQuat, this.TurnigPageToQuat, phase3);
                ManipulatedPage.UpdatePageAnim(phase3, ManipulatedPage.IDTopDown);
                break;

            case BookStatusEnum.PageFromLeftToRightDown:
                float phase4 = Mathf.Clamp01( (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.x - this.StartScreenPosX) / this.TotalScreenToTravel );
                ManipulatedPage.transform.rotation = Quaternion.Lerp(this.TurnigPageFromQuat, this.TurnigPageToQuat, phase4);
                ManipulatedPage.UpdatePageAnim(phase4, ManipulatedPage.IDBotDown);
                break;
        }
    }

    /// <summary>
    /// On release, a phase above 0.5 completes the turn and anything else returns the page. The
    /// page goes onto its final stack at once, and Snapping only finishes the motion. Snap time
    /// scales with the remaining distance: phase 0.8 with SnapTimeMax 1 completes in 0.4 s, and
    /// phase 0.5 returns in 1 s.
    /// </summary>
    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);
        switch (this.BookStatus)
        {
            case BookStatusEnum.PageFromRightToLeftUp:
            case BookStatusEnum.PageFromRightToLeftDown:
                float phase = Mathf.Clamp01( (this.StartScreenPosX - MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.x) / (float)this.TotalScreenToTravel );
                if (phase > 0.5f)
                {
                    LeftStack.Push(ManipulatedPage);
                    StartCoroutine(Snapping((1f - phase) * 2f * SnapTimeMax, this.ManipulatedPage, this.TurnigPageToQuat, this.BookStatus, phase, 1f));
                    // The position moves at release, not when the snap ends; the turned page's
                    // back now faces up on the left.
                    CurrentVirtualPage += 2;
                }
                else
                {
                    RightStack.Push(ManipulatedPage);
                    StartCoroutine(Snapping(phase * 2 * SnapTimeMax, this.ManipulatedPage, this.TurnigPageFromQuat, this.BookStatus, phase, 0f));
                }
                break;

            case BookStatusEnum.PageFromLeftToRightUp:
            case BookStatusEnum.PageFromLeftToRightDown:
                float phase2 = Mathf.Clamp01( (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.x - this.StartScreenPosX) / (float)this.TotalScreenToTravel );
                if (phase2 > 0.5f)
                {
                    RightStack.Push(ManipulatedPage);
                    StartCoroutine(Snapping((1f - phase2) * 2f * SnapTimeMax, this.ManipulatedPage, this.TurnigPageToQuat, this.BookStatus, phase2, 1f));
                    // Two sides back, again counted at release.
                    CurrentVirtualPage -= 2;
                }
                else
                {
                    LeftStack.Push(ManipulatedPage);
                    StartCoroutine(Snapping(phase2 * 2 * SnapTimeMax, this.ManipulatedPage, this.TurnigPageFromQuat, this.BookStatus, phase2, 0f));
                }
                break;
        }
    }

    /// <summary>
    /// Rotates the front part and the three pages from wherever they are toward their opened slots
    /// over OpeningTime, shaped by OpeningCurve, while scrubbing both covers through the opening
    /// state. The final pose is set after the loop, so a zero or negative OpeningTime jumps
    /// straight to it and the last frame cannot stop short.
    /// </summary>
    private IEnumerator BookOpening()
    {
        BookIsInAnimation = true;

        float elapsedTime = 0.0f;

        Quaternion startingFront = FrontPart.transform.localRotation;
        Quaternion startingFirstPage = this.FirstPageInstance.transform.localRotation;
        Quaternion startingSecondPage = this.SecondPageInstance.transform.localRotation;
        Quaternion startingThirdPage = this.ThirdPageInstance.transform.localRotation;

        if (this.OpeningTime > 0f)
        {
            while(elapsedTime < this.OpeningTime)
            {
                elapsedTime += Time.deltaTime;

                float phase = this.OpeningCurve.Evaluate(elapsedTime / OpeningTime);
                FrontPart.transform.localRotation = Quaternion.Lerp(startingFront, OpenedBookTransformForFrontPart.transform.localRotation, phase);
                // The first page goes to RightQueue2, the top slot of a full right stack, which
                // matches the order REFLNODE_OpenBook pushes.
                FirstPageInstance.transform.localRotation = Quaternion.Lerp(startingFirstPage, OpenedBookRightQueue2.transform.localRotation, phase);
                SecondPageInstance.transform.localRotation = Quaternion.Lerp(startingSecondPage, OpenedBookRightQueue1.transform.localRotation, phase);
                ThirdPageInstance.transform.localRotation = Quaternion.Lerp(startingThirdPage, OpenedBookRightQueue0.transform.localRotation, phase);

                // Front & Back
                this.FrontDeskAnimator.Play(this.IDCoverOpeningAndClosingState, 0, phase);
                this.BackDeskAnimator.Play(this.IDCoverOpeningAndClosingState, 0, phase);

                // Waits one frame.
                yield return 0;
            }
        }
        FrontPart.transform.localRotation = OpenedBookTransformForFrontPart.transform.localRotation;
        FirstPageInstance.transform.localRotation = OpenedBookRightQueue2.transform.localRotation;
        SecondPageInstance.transform.localRotation = OpenedBookRightQueue1.transform.localRotation;
        ThirdPageInstance.transform.localRotation = OpenedBookRightQueue0.transform.localRotation;

        // Front & Back
        this.FrontDeskAnimator.Play(this.IDCoverOpenedState, 0, 1.0f);
        // Both covers are left at the end of the opened state.
        this.BackDeskAnimator.Play(this.IDCoverOpenedState, 0, 1.0f);

        BookIsInAnimation = false;
    }

    /// <summary>
    /// Reverse of BookOpening: lerps toward the rotations recorded in Start over ClosingTime and
    /// plays the cover state backward from 1 to 0, then sets the closed pose. The stacks and
    /// CurrentVirtualPage are left as they are; REFLNODE_OpenBook rebuilds them.
    /// </summary>
    private IEnumerator BookClosing()
    {
        BookIsInAnimation = true;

        float elapsedTime = 0.0f;

        Quaternion startingFront = FrontPart.transform.localRotation;
        Quaternion startingFirstPage = this.FirstPageInstance.transform.localRotation;
        Quaternion startingSecondPage = this.SecondPageInstance.transform.localRotation;
        Quaternion startingThirdPage = this.ThirdPageInstance.transform.localRotation;

        if (ClosingTime > 0f)
        {
            while (elapsedTime < ClosingTime)
            {
                elapsedTime += Time.deltaTime;

                float phase = ClosingCurve.Evaluate(elapsedTime / ClosingTime);
                FrontPart.transform.localRotation = Quaternion.Lerp(startingFront, FrontPartStart, phase);
                FirstPageInstance.transform.localRotation = Quaternion.Lerp(startingFirstPage, FirstPageStart, phase);
                SecondPageInstance.transform.localRotation = Quaternion.Lerp(startingSecondPage, SecondPageStart, phase);
                ThirdPageInstance.transform.localRotation = Quaternion.Lerp(startingThirdPage, ThirdPageStart, phase);

                // Front & Back
                this.FrontDeskAnimator.Play(this.IDCoverOpeningAndClosingState, 0, 1 - phase);
                this.BackDeskAnimator.Play(this.IDCoverOpeningAndClosingState, 0, 1 - phase);
                yield return 0;
            }
        }
        FrontPart.transform.localRotation = FrontPartStart;
        FirstPageInstance.transform.localRotation = FirstPageStart;
        SecondPageInstance.transform.localRotation = SecondPageStart;
        ThirdPageInstance.transform.localRotation = ThirdPageStart;

        // Front & Back
        this.FrontDeskAnimator.Play(this.IDCoverClosedState, 0, 1.0f);
        this.BackDeskAnimator.Play(this.IDCoverClosedState, 0, 1.0f);

        BookIsInAnimation = false;
    }

    [Header("Snapping")]
    public float SnapTimeMax = 1.0f;
    public AnimationCurve SnappingCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    /// <summary>
    /// Finishes a released page: it rotates from its current rotation to end and moves the
    /// animation phase from startPhase to endPhase over duration, shaped by SnappingCurve.
    /// StartCoroutine runs this up to its first yield at once, so BookIsInAnimation is already true
    /// when FinishingActionAnimation returns and no new drag can start until the snap ends.
    /// </summary>
    private IEnumerator Snapping(float duration, BookOfBackersPage page, Quaternion end, BookStatusEnum status, float startPhase, float endPhase)
    {
        BookIsInAnimation = true;
        float elapsedTime = 0.0f;

        Quaternion startRotation = page.transform.rotation;

        // A zero duration skips the loop and jumps straight to the end pose.
        if (duration > 0f)
        {
            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;

                float phase = SnappingCurve.Evaluate(elapsedTime / duration);
                float phaseForPageAnimation = Mathf.Lerp(startPhase, endPhase, phase);

                page.transform.rotation = Quaternion.Lerp(startRotation, end, phase);
                
                switch (status)
                {
                    case BookStatusEnum.PageFromRightToLeftUp:
                        page.UpdatePageAnim(phaseForPageAnimation, page.IDTopUp);
                        break;
                    case BookStatusEnum.PageFromRightToLeftDown:
                        page.UpdatePageAnim(phaseForPageAnimation, page.IDBotUp);
                        break;
                    case BookStatusEnum.PageFromLeftToRightUp:
                        page.UpdatePageAnim(phaseForPageAnimation, page.IDTopDown);
                        break;
                    case BookStatusEnum.PageFromLeftToRightDown:
                        page.UpdatePageAnim(phaseForPageAnimation, page.IDBotDown);
                        break;
                }
                yield return 0;
            }
        }

        page.transform.rotation = end;
        // Afterwards the page rests at the end of its default state, whichever drag state was
        // playing.
        page.UpdatePageAnim(1f, page.IDDef);

        BookIsInAnimation = false;
    }
}
