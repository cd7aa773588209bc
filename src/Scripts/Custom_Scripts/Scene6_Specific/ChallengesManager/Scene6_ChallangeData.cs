/*
 * Defines tile states closed, opened and unique, valued 0 to 2.
 */
using System.Xml.Serialization;
using UnityEngine;

#region CH5_ENUMS
public enum CH5_TileStateEnum
{
    CLOSED = 0,
    OPENED = 1,
    UNIQUE =2,
}
#endregion
