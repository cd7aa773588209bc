using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tento manager sa pouziva pre optimalizovanie veci v scene na zaklade toho co si hrac pozrel, pripadne v akom stave je
/// hra.
/// </summary>
public class ComponentsManager : MonoSingleton<ComponentsManager>
{
    /// <summary>
    /// The holder is assigned in the inspector or through IdentDataHolder. It is never used inside
    /// this class.
    /// </summary>
    [SerializeField]
    private IdentificatorsDataHolder _identDataHolder;
    private Dictionary<string, IdentifiableComponent> IdentifiableComponents = new Dictionary<string, IdentifiableComponent>();
    private Dictionary<string, IdentifiableOptComponent> IdentifiableOptComponents = new Dictionary<string, IdentifiableOptComponent>();
    /// <summary>
    /// This list mirrors IdentifiableOptComponents so the refresh can loop by index in registration
    /// order. Register and unregister must always update both collections together.
    /// </summary>
    private List<IdentifiableOptComponent> ListOfIdentifiableOptComponents = new List<IdentifiableOptComponent>();

    public IdentificatorsDataHolder IdentDataHolder
    {
        get { return _identDataHolder; }
        set { _identDataHolder = value; }
    }

    /// <summary>
    /// Prepocita vsetky componenty ktore su v hre na zaklade toho co si hrac pozrel.
    /// </summary>
    public void RefreshOptimizationComponents()
    {
        // Every component finishes EvaluateGameProgress before any Apply runs. Merging the two
        // loops would let an Apply run while later components still hold an old evaluation.
        for (int i = 0; i < ListOfIdentifiableOptComponents.Count; i++)
        {
            ListOfIdentifiableOptComponents[i].EvaluateGameProgress();
        }

        for (int i = 0; i < ListOfIdentifiableOptComponents.Count; i++)
        {
            ListOfIdentifiableOptComponents[i].Apply();
        }
    }

    #region IdentifiableComponents

    /// <summary>
    /// Registruje dany Component
    /// </summary>
    /// <param name="component">komponent na registraciu</param>
    /// <returns>TRUE ak bola registracia uspesna. Ak vracia false, malo by to znamenat, ze je nieco zle</returns>
    public bool RegisterIDComponent(IdentifiableComponent component)
    {
        if (component == null)
        {
            return false;
        }

        // A component without CompID cannot be keyed, so it is refused without a warning.
        if (component.CompID == null)
        {
            return false;
        }

        IdentifiableComponent findComp;
        // With a duplicate ID the first registration stays. The newcomer is logged and refused.
        if (IdentifiableComponents.TryGetValue(component.CompID.ID, out findComp) == false)
        {
            IdentifiableComponents.Add(component.CompID.ID, component);
            return true;
        }
        else
        {
            Logging.LogWarning("Failed to register component: " + component.name + " Duplicit ID:" + component.CompID.ID, 11);
            return false;
        }
    }

    /// <summary>
    /// Odstrani dany Component. Je volane zvycajne volane OnDisable() alebo prj OnDestroy()
    /// </summary>
    /// <param name="component">Komponent na odstranenie</param> 
    public void UnRegisterIDComponent(IdentifiableComponent component)
    {
        if (component == null)
        {
            return;
        }

        if (component.CompID == null)
        {
            return;
        }

        // Removal is by ID, not by instance. Whatever component is stored under this ID is
        // dropped.
        IdentifiableComponents.Remove(component.CompID.ID);
    }

    /// <summary>
    ///  Pokusi sa najst dany IDComponent.
    /// </summary>
    public IdentifiableComponent TryGetIDComponent(ObjectID identificator)
    {
        // A null identificator gives the same null result as an unknown ID.
        if (identificator == null)
        {
            return null;
        }

        IdentifiableComponent findComp;
        if (IdentifiableComponents.TryGetValue(identificator.ID, out findComp))
        {
            return findComp;
        }

        return null;
    }
    #endregion

    #region IdentifiableOptComponents

    /// <summary>
    /// Tento manager sa pouziva pre optimalizovanie veci v scene na zaklade toho co si hrac pozrel, pripadne v akom stave je hra
    /// (napr. ked hrac pozrie polovicu mapy, tak sa tam nebudu renderovat preklusy, pripadne ked hrac este nedostal kluc, tak 
    /// sa tam nerenderuju veci ktore mu nadostupne, hoci su aj vykreslene na scene) 
    /// </summary>
    /// <returns>TRUE ak bola registracia uspesna. Ak vracia false, malo by to znamenat, ze je nieco zle</returns>
    public bool RegisterIDOptComponent(IdentifiableOptComponent component)
    {
        if (component == null)
        {
            return false;
        }

        if (component.CompID == null)
        {
            return false;
        }

        IdentifiableOptComponent findComp;
        if (IdentifiableOptComponents.TryGetValue(component.CompID.ID, out findComp) == false)
        {
            IdentifiableOptComponents.Add(component.CompID.ID, component);
            // The list is only appended here, after the dictionary accepted the ID, so it never
            // holds duplicates.
            ListOfIdentifiableOptComponents.Add(component);
            return true;
        }
        else
        {
            Logging.LogWarning("Failed to register OPT component: " + component.name + " Duplicit ID:" + component.CompID.ID, 11);
            return false;
        }
    }

    /// <summary>
    /// Odstrani dany OptComponent. Je volane zvycajne volane OnDisable() alebo prj OnDestroy()
    /// </summary>
    public void UnRegisterIDOptComponent(IdentifiableOptComponent component)
    {
        if (component == null)
        {
            return;
        }

        if (component.CompID == null)
        {
            return;
        }

        IdentifiableOptComponents.Remove(component.CompID.ID);
        // List.Remove matches by reference and scans the whole list.
        ListOfIdentifiableOptComponents.Remove(component);
    }

    /// <summary>
    /// Pokusi sa najst dany IDOptComponent.
    /// </summary>
    public IdentifiableOptComponent TryGetIDOptComponent(ObjectID identificator)
    {
        if (identificator == null)
        {
            return null;
        }

        IdentifiableOptComponent findComp;
        if (IdentifiableOptComponents.TryGetValue(identificator.ID, out findComp))
        {
            return findComp;
        }

        return null;
    }
    #endregion
}
