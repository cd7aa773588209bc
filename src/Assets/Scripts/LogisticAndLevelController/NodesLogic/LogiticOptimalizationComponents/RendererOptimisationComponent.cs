using UnityEngine;

/// <summary>
/// Optimalizacia rendererov: podla postupu hry (ValueNode, napr. ci si hrac miesto uz pozrel) zapne alebo vypne
/// renderery pod tymto objektom. Renderery s RendOptimisationIgnore si zapina a vypina ich vlastny skript.
/// </summary>
public class RendererOptimisationComponent : IdentifiableOptComponent
{
    [SerializeField]
    private ValueNode _visibleWhen;

    private bool Visible = true;

    /// <summary>
    /// Renderery su zapnute, ked ma tento ValueNode hodnotu true; bez neho su zapnute vzdy.
    /// </summary>
    public ValueNode VisibleWhen
    {
        get { return _visibleWhen; }
        set { _visibleWhen = value; }
    }

    public override void EvaluateGameProgress()
    {
        Visible = VisibleWhen == null || VisibleWhen.GetValueAsBool;
    }

    public override void Apply()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].GetComponent<RendOptimisationIgnore>() != null)
            {
                continue;
            }
            renderers[i].enabled = Visible;
        }
    }
}
