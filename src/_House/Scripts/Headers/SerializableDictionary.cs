/*
 * Dictionary subclass marked Serializable; it adds no members or behaviour.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
