using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Reuses objects through a stack. It is either unbounded, creating objects on demand, or
/// fixed-size, with every object created up front.
/// </summary>
public abstract class ObjectPool<T> where T : class
{
    private bool _limitedResources = false;
    /// <summary>
    ///  Custom clean up method of pool object, called before putting back into pool
    /// </summary>
    /// <param name="po">pool object</param>
    protected abstract void CleanUp(T po);

    /// <summary>
    ///  Must implment method to new pool object
    /// </summary>
    /// <returns></returns>
    protected abstract T CreateNewPoolObject();

    private Stack<T> _pooledObjects = new Stack<T>();

    /// <summary>
    /// Number of LimitedResources which should be the max amount
    /// </summary>
    /// <param name="numberOfLimitedResources"></param>
    public ObjectPool(int numberOfLimitedResources = 0)
    {
        // A count of zero or less means unbounded. A positive count creates that many objects now,
        // and the pool never creates more later.
        if (numberOfLimitedResources > 0)
        {
            LimitedResources = true;
            _pooledObjects = new Stack<T>(numberOfLimitedResources);

            for (int i = 0; i < numberOfLimitedResources; ++i)
            {
                // This abstract call runs inside the base constructor, before the derived
                // constructor body, so CreateNewPoolObject must not rely on state set there.
                T po = CreateNewPoolObject();
                NewPooledObjectCheck(po);

                _pooledObjects.Push(po);
            }

        }
    }

    public bool LimitedResources
    {
        get { return _limitedResources; }
        private set { _limitedResources = value; }
    }

    private void NewPooledObjectCheck(T po)
    {
        if (po == null)
            throw new Exception("CreateNewPoolObject Methods is not implemented correctly returned object is null!");
    }

    /// <summary>
    /// Get pool object from pool queue
    /// </summary>
    /// <returns></returns>
    public virtual T GetObject()
    {
        if (_pooledObjects.Count > 0)
            return _pooledObjects.Pop();

        // A fixed-size pool that has run out returns null, so callers must check for it.
        if (LimitedResources)
        {
            return null;
        }

        T po = CreateNewPoolObject();
        
        NewPooledObjectCheck(po);

        return po;

    }

    /// <summary>
    /// Put pool object back into pool queue
    /// </summary>
    /// <param name="po"></param>
    public virtual void ReleaseObject(T po)
    {
        if (po == null)
            return;

        // CleanUp runs before the push, so the next GetObject always gets a cleaned object. Each
        // call pushes one entry, so an object released twice will be handed out twice.
        CleanUp(po);
        _pooledObjects.Push(po);
    }
}
