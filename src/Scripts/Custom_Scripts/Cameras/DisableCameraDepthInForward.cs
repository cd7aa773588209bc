/*
 * Turns off the camera's depth texture generation once, when the component starts.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DisableCameraDepthInForward : MonoBehaviour {
    
	void Start () {
        Set();
    }

    void Set () {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.None;
    } 
}
