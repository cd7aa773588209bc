/*
 * Switches its own GameObject off in Start, so the object stays active only until its first Start
 * runs.
 */
using UnityEngine;

public class DeactivateAfterStart : MonoBehaviour {

    void Start()
    {
        gameObject.SetActive(false);
    }

}
