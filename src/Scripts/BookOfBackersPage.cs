/*
 * One page of the book: two text faces plus an Animator whose five state names are hashed in
 * Start. UpdatePageAnim jumps layer 0 of that Animator to a hashed state at a normalized time,
 * which lets the book scrub the page's turn frame by frame.
 */
using UnityEngine;
using TMPro;

public class BookOfBackersPage : MonoBehaviour
{
    public TextMeshProUGUI FrontText;
    public TextMeshProUGUI BackText;
    public Animator PageAnimator;

    public int IDTopUp;
    public int IDTopDown;
    public int IDBotUp;
    public int IDBotDown;
    public int IDDef;

    public string TopUp = "TopUp";
    public string TopDown = "TopDown";
    public string BotUp = "BotUp";
    public string BotDown = "BotDown";
    public string Def = "DefPage";

    // Start is called before the first frame update
    void Start()
    {
        this.IDTopUp = Animator.StringToHash(TopUp);
        this.IDTopDown = Animator.StringToHash(TopDown);
        this.IDBotUp = Animator.StringToHash(BotUp);
        this.IDBotDown = Animator.StringToHash(BotDown);
        this.IDDef = Animator.StringToHash(Def);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// phase is the normalized time in the state, 0 at its start and 1 at its end; the ID fields
    /// stay zero until Start has run.
    /// </summary>
    public void UpdatePageAnim(float phase, int id)
    {
        PageAnimator.Play(id, 0, phase);
    }
}
