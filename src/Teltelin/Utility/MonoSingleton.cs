using UnityEngine;

/// <summary>
/// MonoBehaviour + Singleton = MonoSingleton
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    /// <summary>
    /// Each closed type T has its own static field.
    /// </summary>
    private static T _instance;

    /// <summary>
    /// Singleton design pattern
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a destroyed instance is looked up
            // again.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    Debug.LogWarning("No instance of " + typeof(T) + ", a temporary one is created.");
                    // Adding the component runs its Awake right away, which sets _instance and
                    // calls Init, so Init still runs only once.
                    _instance = new GameObject("Temp Instance of " + typeof(T), typeof(T)).GetComponent<T>();

                    if (_instance == null)
                    {
                        Debug.LogError("Problem during the creation of " + typeof(T));
                    }
                }
                else
                {
                    // An object found before its own Awake runs is initialised here. Its later
                    // Awake then sees _instance set and skips Init.
                    _instance.Init();
                }
            }

            return _instance;
        }
    }

    #region Rogue Method Prevention. (CANT override Awake, Update, FixedUpdate, LateUpdate, Start, and OnDestroy.)

    private void Awake()
    {
        // Later copies do not replace the instance and are not initialised. Setup belongs in Init.
        if (_instance == null)
        {
            _instance = this as T;
            _instance.Init();
        }
    }
    public virtual void Update() { }
    public virtual void FixedUpdate() { }
    public virtual void LateUpdate() { }
    public virtual void Start() { }

    public virtual void OnDestroy()
    {
        // Destroying any object of this type clears the instance, including a copy that never
        // became it. Overrides must call base.
        _instance = null;
    }

    #endregion

    public static bool InstanceExists()
    {
        // Unlike Instance, this never searches or creates.
        return _instance != null;
    }

    public static bool InstanceExistsInScene()
    {
        // This searches active objects without assigning the instance.
        return FindObjectOfType(typeof(T)) != null;
    }

    /// <summary>
    /// This function is called when the instance is used the first time
    /// Put all the initializations you need here, as you would do in Awake
    /// </summary>
    public virtual void Init() {}

    /// <summary>
    /// This function is called when the application is quit to prevent bugs from singleton after the play mode has quit.
    /// </summary>
    public virtual void OnApplicationQuit() { }
}
