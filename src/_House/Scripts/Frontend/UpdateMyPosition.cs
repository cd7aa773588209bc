/*
 * Copies a followed transform's world position onto this object every frame between the start and
 * stop calls, leaving rotation unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateMyPosition : MonoBehaviour
{
    public Transform FollowingTransform;

    public void REFLNODE_StartFollowing()
    {
        StartCoroutine(FollowRoutine());
    }

    public void REFLNODE_StopFollowing()
    {
        StopAllCoroutines();
    }

    System.Collections.IEnumerator FollowRoutine()
    {
        while (true)
        {
            // A null target only skips the copy; the loop keeps running until stopped.
            if (FollowingTransform != null)
            {
                gameObject.transform.position = FollowingTransform.position;
            }
            yield return 0;
        }
    }
}
