/*
 * Builds a vertical list of profile buttons from ProfileManager's profile names, marks the current
 * profile, and scrolls to it. reloadProfilesUI only sets a flag when another profile is activated;
 * createProfilesUI rebuilds when that flag is set or when the profile count has changed, then
 * selects the current profile. A rebuild sizes the panel, destroys the old buttons and the
 * detached highlight image, and creates one button per name. It then moves the current button's
 * image out onto the layout's parent as a highlight, keeping its world position.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class UIScrollPanelHandler : MonoBehaviour
{
    /// <summary>
    /// Panel height when the list scrolls; with more than COUNT_BUTTONS_BEFORE_SCROLL profiles the
    /// height is fixed here.
    /// </summary>
    const float MAX_HEIGHT_SCROLL_PANEL = 185f;
    /// <summary>
    /// Used as the height per button when no scrollbar is needed.
    /// </summary>
    const float PREFERED_WIDTH_PER_BUTTON = 72f;

    public Button profileButton;
    public Transform verticalLayout;
    public Scrollbar scrollbar;
    public Sprite currentImage;

    const int COUNT_BUTTONS_BEFORE_SCROLL = 3;

    List<Button> profileButtons = new List<Button>();
    List<string> profileNames = new List<string>();

    string currentProfile = string.Empty;
    LayoutElement scrollPanelLayouElement;

    bool reloadUI;

    int currentProfileIndex = 0; 

    public string CurrentProfile
    {
        get
        {
            return currentProfile;
        }

        set
        {
            currentProfile = value;
        }
    }

    void Awake()
    {
        this.scrollPanelLayouElement = GetComponent<LayoutElement>();
    }

    void Start()
    {
        MonoSingleton<ProfileManager>.Instance.activateAnotherProfile += Instance_activateAnotherProfile;
    }

    private void Instance_activateAnotherProfile()
    {
        reloadProfilesUI();
    }

    /// <summary>
    /// E.g. 3 profiles gives 3 × 72 = 216 with the scrollbar hidden, while 4 profiles gives the
    /// fixed 185 with the scrollbar shown.
    /// </summary>
    public void prepareLayouts()
    {
        if (this.profileNames.Count <= COUNT_BUTTONS_BEFORE_SCROLL)
        {
            scrollbar.gameObject.SetActive(false);
            scrollPanelLayouElement.preferredHeight = (this.profileNames.Count * PREFERED_WIDTH_PER_BUTTON);
        }
        else
        {
            scrollbar.gameObject.SetActive(true);
            scrollPanelLayouElement.preferredHeight = MAX_HEIGHT_SCROLL_PANEL;
        }
    }

    /// <summary>
    /// Only marks the list as stale; the rebuild happens on the next createProfilesUI call.
    /// </summary>
    public void reloadProfilesUI()
    {
        reloadUI = true;
    }

    /// <summary>
    /// The names are fetched before prepareLayouts, because the layout size depends on their count.
    /// </summary>
    public void refreshProfilesUI()
    {
        this.profileNames = MonoSingleton<ProfileManager>.Instance.getProfileNames();

        prepareLayouts();

        clearUI();

        UIProfileButtonHolder tempHolder = null;
        Button button = null;

        // Stays 0 if no name matches the current profile, so the first button then gets the
        // highlight image.
        this.currentProfileIndex = 0;

        for (int i = 0; i < this.profileNames.Count; i++)
        {
            button = Instantiate<Button>(profileButton);
            button.transform.SetParent(this.verticalLayout.transform);
            // Scale is reset after reparenting so each button keeps unit scale under the layout.
            button.transform.localScale = GeneralMath.VECTOR3_ONE;

            tempHolder = button.GetComponent<UIProfileButtonHolder>();
            tempHolder.ProfileName = this.profileNames[i];
            tempHolder.UIScrollPanel = this;

            var image = button.GetComponentInChildren<Image>();
            image.transform.localRotation = Quaternion.Euler(getRotationImage(i));

            if (MonoSingleton<ProfileManager>.Instance.CurrentProfile.ProfileName.Equals(profileNames[i]))
            {
                this.currentProfileIndex = i;
  
                var colors = button.colors;
                colors.normalColor = Color.white;
                button.colors = colors;              
            }

            profileButtons.Add(button);
        }

        // Forces layout so the vertical layout's sizeDelta is computed before it is copied to its
        // parent.
        Canvas.ForceUpdateCanvases();

        verticalLayout.parent.GetComponent<RectTransform>().sizeDelta = verticalLayout.GetComponent<RectTransform>().sizeDelta;

        var tempImage = profileButtons[this.currentProfileIndex].GetComponentInChildren<Image>();
        // The current button's image is replaced with currentImage at a fixed size, and its
        // rotation is cleared so odd rows are not shown flipped.
        tempImage.rectTransform.sizeDelta = new Vector2(355f, 79.4f);
        tempImage.sprite = this.currentImage;
        tempImage.transform.localRotation = Quaternion.Euler(GeneralMath.VECTOR3_ZERO);
        setParentImage();
    }

    void setParentImage()
    {
        var componentImage = profileButtons[this.currentProfileIndex].GetComponentInChildren<Image>();

        if (componentImage != null)
        {
            setParent(componentImage, verticalLayout.parent.transform);
        }
    }

    /// <summary>
    /// Stores the world position before SetParent and restores it afterwards, so the image stays
    /// where it was on screen.
    /// </summary>
    void setParent(Image componentImage,Transform parent)
    {
        var temp = componentImage.transform.position;
        componentImage.transform.SetParent(parent);
        componentImage.transform.position = temp;
    }

    /// <summary>
    /// Odd indexes get a 180° turn about z: indexes 1 and 3 are flipped, 0 and 2 are not.
    /// </summary>
    Vector3 getRotationImage(int index)
    {
        var vector = GeneralMath.VECTOR3_ZERO;

        if (index % 2 == 1)
        {
            vector.z = 180f;
        }

        return vector;
    }

    public void createProfilesUI()
    {
        // A rebuild happens if the profile count differs from the cached names or a reload was
        // flagged; in either case the flag is then cleared.
        if (profileNames.Count != MonoSingleton<ProfileManager>.Instance.getProfileNames().Count || reloadUI)
        {
            refreshProfilesUI();
            reloadUI = false;
        }

        selectCurrentProfile();
    }

    /// <summary>
    /// DestroyImmediate is needed inside the while loop: it lowers childCount at once, whereas a
    /// deferred Destroy would leave the count unchanged and the loop would never end. The second
    /// pass removes the highlight image that setParentImage moved onto the layout's parent.
    /// </summary>
    void clearUI()
    {
        profileButtons.Clear();

        while (verticalLayout.transform.childCount > 0)
        {
            DestroyImmediate(verticalLayout.transform.GetChild(0).gameObject);
        }

        var parentImages = verticalLayout.parent.GetComponentsInChildren<Image>();

        for (int i = 0; i < parentImages.Length; i++)
        {
            DestroyImmediate(parentImages[i].gameObject);
        }
    }

    /// <summary>
    /// Scrollbar value 1 is the top. E.g. with 5 buttons and the current profile at i = 2, value =
    /// 1 − 2 × (1/4) = 0.5. The scrollbar is active only when prepareLayouts found more than three
    /// names, so the divisor is at least 3.
    /// </summary>
    public void selectCurrentProfile()
    {
        for (int i = 0; i < profileNames.Count; i++)
        {
            if (MonoSingleton<ProfileManager>.Instance.CurrentProfile.ProfileName.Equals(profileNames[i]))
            {
                if (scrollbar.gameObject.activeSelf)
                {
                    float value = 1f - i * (1f / (profileButtons.Count - 1));
                    Canvas.ForceUpdateCanvases();
                    scrollbar.value = value;
                    Canvas.ForceUpdateCanvases();
                }

                break;
            }
        }

        // With no scrolling, the content's local y is reset to 0 so the short list starts at the
        // top.
        if (profileNames.Count <= COUNT_BUTTONS_BEFORE_SCROLL)
        {
            Vector3 temp = verticalLayout.parent.localPosition;
            verticalLayout.parent.localPosition = new Vector3(temp.x, 0f, temp.z);
        }
    }
}
