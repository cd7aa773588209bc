using UnityEngine;

/// <summary>
/// Zobrazuje stav nacitavania levelu; LoadUnityLevelLogicNode mu pri async loade kazdy frame posiela progress.
/// Potomkovia prepisu UpdateLoadProgress, aby progress ukazali.
/// </summary>
public class BaseLoadStateImplementator : MonoBehaviour
{
    private float _loadProgress = 0.0f;

    public float LoadProgress
    {
        get { return _loadProgress; }
        private set { _loadProgress = value; }
    }

    public virtual void UpdateLoadProgress(float progress)
    {
        LoadProgress = Mathf.Clamp01(progress);
    }
}
