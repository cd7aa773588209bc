/*
 * Holds one grid cell's state and cached renderer. The mini-game fills in Animation,
 * finishTileAnimation, startLocalRotation and initState while it builds its grid, and then drives
 * the play and material methods.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class CH5_TileBase : MonoBehaviour
{
    public CH5_TileStateEnum tileState;

    [HideInInspector]
    public Animation Animation;

    [HideInInspector]
    public string finishTileAnimation;

    [HideInInspector]
    public Quaternion startLocalRotation;

    [HideInInspector]
    public CH5_TileStateEnum initState;

    Renderer compRenderer;

    private void Awake()
    {
        compRenderer = GetComponent<Renderer>();
    }

    public void playRotateAnimation()
    {
        Animation.Play(Animation.clip.name);
    }

    public void playFinishAnimation()
    {
        Animation.Play(finishTileAnimation);
    }

    public void changeMaterial(Material changeMaterial)
    {
        compRenderer.sharedMaterial = changeMaterial;
    }
}
