using UnityEngine;

/// <summary>
/// Komponent s identifikatorom (ObjectID). Pri Awake sa sam registruje v ComponentsManager-i, pri OnDestroy sa odregistruje,
/// takze ho ostatne skripty (napr. logicke nody) najdu cez ComponentsManager.TryGetIDComponent(ID).
/// </summary>
public class IdentifiableComponent : MonoBehaviour
{
    [SerializeField]
    private ObjectID _compID;

    public ObjectID CompID
    {
        get { return _compID; }
        set { _compID = value; }
    }

    //ci sa registracia podarila: pri duplicitnom ID sa neodregistruje komponent, ktory ID drzi
    private bool IsRegistered;

    public virtual void Awake()
    {
        IsRegistered = Register();
    }

    public virtual void Start()
    {
    }

    public virtual void OnDestroy()
    {
        if (!IsRegistered)
        {
            return;
        }

        //pri zatvarani sceny uz manager nemusi existovat, novy kvoli odregistrovaniu nevytvarame
        if (MonoSingleton<ComponentsManager>.InstanceExists())
        {
            UnRegister();
        }
        IsRegistered = false;
    }

    /// <summary>
    /// Registracia v ComponentsManager-i. Vracia TRUE ak bola uspesna.
    /// </summary>
    protected virtual bool Register()
    {
        return MonoSingleton<ComponentsManager>.Instance.RegisterIDComponent(this);
    }

    protected virtual void UnRegister()
    {
        MonoSingleton<ComponentsManager>.Instance.UnRegisterIDComponent(this);
    }
}
