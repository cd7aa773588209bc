/*
 * Spins this object about its local Z axis one full turn every OneRevolutionTime seconds. Elapsed
 * time wraps so the phase stays between 0 and 1.
 */
using UnityEngine;

public class Introduction_CloudsAndAmbient : MonoBehaviour
{
    public float OneRevolutionTime = 1000f;

    float ElapsedTime = 0;
	
	void Update ()
    {
        ElapsedTime += Time.deltaTime;
        if (ElapsedTime >= OneRevolutionTime)
        {
            ElapsedTime -= OneRevolutionTime;
        }

        float phase = ElapsedTime / OneRevolutionTime;
        transform.localRotation = Quaternion.Euler(0f, 0f, 360f * phase);
	}
}
