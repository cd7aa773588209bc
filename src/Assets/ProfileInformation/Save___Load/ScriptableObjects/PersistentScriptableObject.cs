/*
 * Contract for assets that reset to defaults, serialize to one string and restore from it.
 */
using UnityEngine;

public abstract class PersistentScriptableObject : ScriptableObject
{
    public abstract void LoadObjectFromSavedData(string data);
    public abstract string GetObjectDataForSaving();
    public abstract void InitPersistent();
}
