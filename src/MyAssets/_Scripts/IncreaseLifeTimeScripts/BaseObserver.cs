using UnityEngine;

/// <summary>
/// Script which handles observing Linear Object. (For example using curve to changing it's position)
/// </summary>
public abstract class BaseObserver : MonoBehaviour
{
    [SerializeField]
    bool _startObserverOnStart = false;

    bool _observerActive = false;

    public virtual bool ObserverActive{
        get{
            return _observerActive;
        }
        set{
            _observerActive = value;
        }
    }

    public bool StartObserverOnStart{
        get{
            return _startObserverOnStart;
        }
        set{
            _startObserverOnStart = value;
        }
    }

    /// <summary>
    /// This only switches the observer on and never off; subclass overrides of ObserverActive also
    /// run from here.
    /// </summary>
    public virtual void Start(){
        if( StartObserverOnStart ){
            ObserverActive = true;
        }
    } 
}
