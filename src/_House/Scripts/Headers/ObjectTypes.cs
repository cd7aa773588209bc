/*
 * Declares concrete subclasses of SerializableDictionary keyed by string, one for each value type.
 * Each is marked Serializable so it can be used as a field type. Unity's serializer works with
 * closed, non-generic classes like these rather than open generic ones.
 */
using System;

[Serializable]
public class DictionaryStrKeyIntValue : SerializableDictionary<string, int>
{

}
[Serializable]
public class DictionaryStrKeyBoolValue : SerializableDictionary<string, bool>
{
}
[Serializable]
public class DictionaryStrKeyFloatValue : SerializableDictionary<string, float> 
{
}
[Serializable]
public class DictionaryStrKeyStringValue : SerializableDictionary<string, string>
{
}
[Serializable]
public class DictionaryStrKeyObjectValue : SerializableDictionary<string, UnityEngine.Object>
{
}
[Serializable]
public class DictionaryStrKeyScriptableObjectValue : SerializableDictionary<string, UnityEngine.ScriptableObject>
{
}
[Serializable]
public class DictionaryStrKeyVector3Value : SerializableDictionary<string, UnityEngine.Vector3>
{
}
[Serializable]
public class DictionaryStrKeyVector2Value : SerializableDictionary<string, UnityEngine.Vector2>
{
}
[Serializable]
public class DictionaryStrKeyObjectIDValue : SerializableDictionary<string, ObjectID>
{
}
[Serializable]
public class DictionaryStrKeyDoubleValue : SerializableDictionary<string, double>
{
}
/// <summary>
/// Lists of strings are held through the SeriallizableWrapperStringList type, since Unity does not
/// serialize a collection nested directly inside another.
/// </summary>
[Serializable]
public class DictionaryStrKeyListStringKeyValue : SerializableDictionary<string, SeriallizableWrapperStringList>
{
}
