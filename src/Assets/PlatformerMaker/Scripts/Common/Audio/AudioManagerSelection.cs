/*
 * Holds the editor's selected audio item index and sub-item index.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioManagerSelection
{
    public int AudioItemIndex;

    public int AudioSubItemIndex;
}
