/*
 * Plays AudioItem at parent's position, attached to parent, each time a particle collision is
 * reported to this object.
 */
using UnityEngine;

public class SoundOnParticleCollision : MonoBehaviour {

    public Transform parent;
    public string AudioItem = string.Empty;

    void OnParticleCollision(GameObject g)
    {
        MonoSingleton<AudioManager>.Instance.PlayAudioSound(this.AudioItem, parent.transform.position, parent);
    }

}
