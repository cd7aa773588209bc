/*
 * Defines a logic node that, when executed, resolves a scene object from its ObjectID, picks one
 * of its components by index and invokes a method on it through reflection. MethodIndex selects a
 * text signature like "Name(TypeA,TypeB)" from MethodsList. getMethodInfo turns that signature
 * into a method name and a Type array that GetMethod uses. Arguments are matched by parameter
 * name. An enabled and complete custom entry reads a property from another object's component.
 * Otherwise the value comes from a per-type dictionary, which stores a default the first time a
 * name is looked up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Exposes one input that SlotIn1 always reports open and one output list; every path through
/// NodeExecutionFinish returns S1.
/// </summary>
public class ReflectionUnityMethodsLogicNode : BaseGUILogicNode
{
    /// <summary>
    /// Target object for the call, resolved through ComponentsManager when the node executes; when
    /// it cannot be found nothing is invoked and the node still moves on through S1.
    /// </summary>
    [SerializeField]
    ObjectID _objectID;
    /// <summary>
    /// Signatures as text in the form Name(Type1,Type2); getMethodInfo parses only the one at
    /// _methodIndex.
    /// </summary>
    [SerializeField]
    List<string> _methodsList;
    /// <summary>
    /// Copied into clones along with _componentIndex, though execution uses only the index.
    /// </summary>
    [SerializeField]
    List<string> _componentList;
    /// <summary>
    /// Position in the GetComponents&lt;Component&gt;() array of the target object; it must be
    /// below that array's length, and its meaning follows the component order on the object.
    /// </summary>
    [SerializeField]
    int _componentIndex;
    /// <summary>
    /// Chooses which _methodsList entry is parsed and invoked, so it must index that list.
    /// </summary>
    [SerializeField]
    int _methodIndex;

    /// <summary>
    /// Outgoing transitions, returned by SlotOut1.
    /// </summary>
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Argument values stored by parameter name, one dictionary per supported type;
    /// getValueFromDictionaryByNameAndType chooses among these eight by the parameter's type.
    /// </summary>
    [SerializeField]
    DictionaryStrKeyBoolValue _paramsBool = new DictionaryStrKeyBoolValue();

    [SerializeField]
    DictionaryStrKeyFloatValue _paramsFloat = new DictionaryStrKeyFloatValue();

    [SerializeField]
    DictionaryStrKeyIntValue _paramsInt = new DictionaryStrKeyIntValue();

    [SerializeField]
    DictionaryStrKeyStringValue _paramsString = new DictionaryStrKeyStringValue();

    [SerializeField]
    DictionaryStrKeyScriptableObjectValue _paramsScriptableObject = new DictionaryStrKeyScriptableObjectValue();

    [SerializeField]
    DictionaryStrKeyVector2Value _paramsVector2 = new DictionaryStrKeyVector2Value();

    [SerializeField]
    DictionaryStrKeyVector3Value _paramsVector3 = new DictionaryStrKeyVector3Value();

    [SerializeField]
    DictionaryStrKeyDoubleValue _paramsDouble = new DictionaryStrKeyDoubleValue();

    /// <summary>
    /// Switch per parameter name: a true entry makes the argument come from another object's
    /// property rather than from the typed dictionaries.
    /// </summary>
    [SerializeField]
    DictionaryStrKeyBoolValue _customParameters = new DictionaryStrKeyBoolValue();

    /// <summary>
    /// Object supplying a custom argument; this dictionary and the next four all use the parameter
    /// name as key, and each needs an entry before getCustomValueFromDictionaryByName produces a
    /// value.
    /// </summary>
    [SerializeField]
    DictionaryStrKeyObjectIDValue _customParametersObjectID = new DictionaryStrKeyObjectIDValue();

    /// <summary>
    /// Component name list per parameter; execution checks only that the entry exists, while the
    /// index dictionary below chooses the component.
    /// </summary>
    [SerializeField]
    DictionaryStrKeyListStringKeyValue _customParametersComponent = new DictionaryStrKeyListStringKeyValue();

    /// <summary>
    /// Index into the other object's GetComponents&lt;Component&gt;() array for each parameter
    /// name.
    /// </summary>
    [SerializeField]
    DictionaryStrKeyIntValue _customParametersComponentIndex = new DictionaryStrKeyIntValue();

    /// <summary>
    /// Property name list per parameter; the name picked by _customParametersValuesIndexes goes to
    /// GetProperty.
    /// </summary>
    [SerializeField]
    DictionaryStrKeyListStringKeyValue _customParametersValues = new DictionaryStrKeyListStringKeyValue();

    /// <summary>
    /// Index into the matching _customParametersValues list; a value at or beyond the list's count
    /// makes the custom lookup give null.
    /// </summary>
    [SerializeField]
    DictionaryStrKeyIntValue _customParametersValuesIndexes = new DictionaryStrKeyIntValue();

    public ReflectionUnityMethodsLogicNode()
        : base() { }

    public override bool SlotIn1
    {
        get
        {
            return true;
        }
    }

    public override List<LogicTransition> SlotOut1
    {
        get
        {
            return _slotOut1;
        }
    }


    public ObjectID ObjectID
    {
        get
        {
            return _objectID;
        }
        set
        {
            _objectID = value;
        }
    }

    public List<string> MethodsList
    {
        get
        {
            return _methodsList;
        }
        set
        {
            _methodsList = value;
        }
    }

    public List<string> ComponentList
    {
        get
        {
            return _componentList;
        }
        set
        {
            _componentList = value;
        }
    }

    public int ComponentIndex
    {
        get
        {
            return _componentIndex;
        }
        set
        {
            _componentIndex = value;
        }
    }

    public int MethodIndex
    {
        get
        {
            return _methodIndex;
        }
        set
        {
            _methodIndex = value;
        }
    }

    public DictionaryStrKeyBoolValue ParamsBool
    {
        get
        {
            return _paramsBool;
        }
        set
        {
            _paramsBool = value;
        }
    }

    public DictionaryStrKeyIntValue ParamsInt
    {
        get
        {
            return _paramsInt;
        }
        set
        {
            _paramsInt = value;
        }
    }

    public DictionaryStrKeyStringValue ParamsString
    {
        get
        {
            return _paramsString;
        }
        set
        {
            _paramsString = value;
        }
    }

    public DictionaryStrKeyFloatValue ParamsFloat
    {
        get
        {
            return _paramsFloat;
        }
        set
        {
            _paramsFloat = value;
        }
    }

    public DictionaryStrKeyScriptableObjectValue ParamsScriptableObject
    {
        get
        {
            return _paramsScriptableObject;
        }
        set
        {
            _paramsScriptableObject = value;
        }
    }

    public DictionaryStrKeyVector2Value ParamsVector2
    {
        get
        {
            return _paramsVector2;
        }
        set
        {
            _paramsVector2 = value;
        }
    }

    public DictionaryStrKeyVector3Value ParamsVector3
    {
        get
        {
            return _paramsVector3;
        }
        set
        {
            _paramsVector3 = value;
        }
    }

    public DictionaryStrKeyDoubleValue ParamsDouble
    {
        get
        {
            return _paramsDouble;
        }
        set
        {
            _paramsDouble = value;
        }
    }

    public DictionaryStrKeyBoolValue CustomParameters
    {
        get
        {
            return _customParameters;
        }
        set
        {
            _customParameters = value;
        }
    }

    public DictionaryStrKeyObjectIDValue CustomParametersObjectID
    {
        get
        {
            return _customParametersObjectID;
        }
        set
        {
            _customParametersObjectID = value;
        }
    }

    public DictionaryStrKeyListStringKeyValue CustomParametersComponents
    {
        get
        {
            return _customParametersComponent;
        }
        set
        {
            _customParametersComponent = value;
        }
    }

    public DictionaryStrKeyIntValue CustomParametersComponentIndex
    {
        get
        {
            return _customParametersComponentIndex;
        }
        set
        {
            _customParametersComponentIndex = value;
        }
    }

    public DictionaryStrKeyListStringKeyValue CustomParametersValues
    {
        get
        {
            return _customParametersValues;
        }
        set
        {
            _customParametersValues = value;
        }
    }

    public DictionaryStrKeyIntValue CustomParametersValuesIndexes
    {
        get
        {
            return _customParametersValuesIndexes;
        }
        set
        {
            _customParametersValuesIndexes = value;
        }
    }

    /// <summary>
    /// Returns a fixed help text listing one input, one output and a duration of 0.
    /// </summary>
    public override string GetHelpString()
    {

        return "Description: Reflection node, kterym je mozne zavolat ruzne metody. Je mozne zvolit IV -> internal value z nejakeho gameobjectu ze hry.\n\n" +
   "Params: \n\n" +
   "In: Iba I1\n\n" +
   "Out: Vzdy O1\n\n" +
   "Duration: 0\n\n"
        ;
    }

    /// <summary>
    /// Calls the base finish, then resolves the target object. If the object exists, it finds the
    /// method, fills an argument per parameter in order and invokes the method on the selected
    /// component, ignoring any return value.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish()
    {

        base.NodeExecutionFinish();

        IdentifiableComponent identifiableComponent = ComponentsManager.Instance.TryGetIDComponent(ObjectID);

        if (identifiableComponent != null)
        {
            Type[] methodParametersTypes;
            string methodCall;

            // ComponentIndex goes straight into the component array and must be within its length
            // for this object.
            Component actualComponent = identifiableComponent.GetComponents<Component>()[ComponentIndex];

            // Yields the ParameterInfo array plus, through out parameters, the name and Type array
            // reused by the GetMethod call before Invoke.
            var methodParameters = getMethodInfo(out methodCall, out methodParametersTypes, actualComponent);

            // Sized to the parameter count; a parameterless method leaves it empty and the loop
            // does not run.
            object[] methodParametersValues = new object[methodParameters.Length];

            for (int i = 0; i < methodParameters.Length; i++)
            {
                // A non-null custom value is used for any parameter type; null (switch off, an
                // entry missing, or the property returning null) falls back to the typed
                // dictionaries.
                var customValue = getCustomValueFromDictionaryByName(methodParameters[i].Name);
                //musime najskor skontrolovat custom hodnoty
                if (customValue != null)
                {
                    methodParametersValues[i] = customValue;
                }
                else
                {
                    // Exact type comparisons keep each unboxing cast in line with the boxed value
                    // returned for that type; e.g. a float parameter "speed" never stored gets 0
                    // added to ParamsFloat and is passed as 0f.
                    if (methodParameters[i].ParameterType.Equals(typeof(int)))
                    {
                        int intParam = (int)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = intParam;
                    }
                    else if (methodParameters[i].ParameterType.Equals(typeof(string)))
                    {
                        string stringParam = (string)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = stringParam;
                    }
                    else if (methodParameters[i].ParameterType.Equals(typeof(bool)))
                    {
                        bool boolParam = (bool)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = boolParam;
                    }
                    else if (methodParameters[i].ParameterType.Equals(typeof(float)))
                    {
                        float floatParam = (float)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = floatParam;
                    }
                    else if (methodParameters[i].ParameterType.Equals(typeof(Vector2)))
                    {
                        Vector2 vector2Param = (Vector2)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = vector2Param;
                    }
                    else if (methodParameters[i].ParameterType.Equals(typeof(Vector3)))
                    {
                        Vector3 vector3Param = (Vector3)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = vector3Param;
                    }
                    else if (methodParameters[i].ParameterType.IsSubclassOf(typeof(ScriptableObject)))
                    {
                        // Every ScriptableObject-derived type shares the one ScriptableObject
                        // dictionary, so an unassigned name is passed as null.
                        ScriptableObject scriptableObjectParam = (ScriptableObject)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = scriptableObjectParam;
                    }
                    else if (methodParameters[i].ParameterType.Equals(typeof(Double)))
                    {
                        Double doubleParam = (Double)getValueFromDictionaryByNameAndType(methodParameters[i].ParameterType, methodParameters[i].Name);
                        methodParametersValues[i] = doubleParam;
                    }
                    else
                    {
                        // Reached for any other parameter type: the error is logged, Invoke is
                        // skipped and the node continues on S1.
                        Logging.LogError("Nepodporovany parametr");
                        return NodeSlotEnum.S1;
                    }
                }
            }

            // Reuses the name and types from getMethodInfo, so the invoked overload is the one
            // whose parameters were filled above.
            actualComponent.GetType().GetMethod(methodCall, methodParametersTypes).Invoke(actualComponent, methodParametersValues);
        }

        return NodeSlotEnum.S1;
    }

    /// <summary>
    /// Clears all fourteen parameter dictionaries while keeping the object, method and component
    /// selections.
    /// </summary>
    public void clearAllDictionaries()
    {
        _paramsBool.Clear();
        _paramsFloat.Clear();
        _paramsInt.Clear();
        _paramsString.Clear();
        _paramsScriptableObject.Clear();
        _paramsVector2.Clear();
        _paramsVector3.Clear();
        _paramsDouble.Clear();
        _customParameters.Clear();
        _customParametersComponent.Clear();
        _customParametersValues.Clear();
        _customParametersObjectID.Clear();
        _customParametersComponentIndex.Clear();
        _customParametersValuesIndexes.Clear();
    }

    /// <summary>
    /// Parses the signature at MethodIndex and returns the parameters of the matching public method
    /// on the component's runtime type; e.g. "Stop()" yields the name "Stop" and an empty Type
    /// array, which matches the parameterless overload.
    /// </summary>
    public ParameterInfo[] getMethodInfo(out string methodCallOut, out Type[] typesOut, Component actualComponent)
    {
        // Group 1 is the text before the first '(' and group 2 the text up to the following ')';
        // "Move(A,B)" gives "Move" and "A,B".
        string pattern = @"([^\(]*)\(([^\)]*)\)";
        Match methodMatch = Regex.Match(MethodsList[MethodIndex], pattern);

        Type[] methodTypes = null;
        string methodCall = string.Empty;
        ParameterInfo[] methodParameters = null;

        if (methodMatch != null && methodMatch.Groups != null && methodMatch.Groups.Count >= 1)
        {
            string parameterTypes = methodMatch.Groups[2].Value.Trim();

            // Empty pieces are dropped, so "A,,B" produces two entries and blank parentheses
            // produce none.
            string[] parameterList = parameterTypes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            methodCall = methodMatch.Groups[1].Value.Trim();

            methodTypes = new Type[parameterList.Length];

            for (int i = 0; i < methodTypes.Length; i++)
            {
                // Each type name goes through HelperFunctions in written order; GetMethod then
                // matches that order against the method's parameters.
                methodTypes[i] = HelperFunctions.getTypeInAllAssemblies(parameterList[i]);
            }
        }

        // An empty name skips the lookup, leaving the returned parameter array null.
        if (methodTypes != null && !string.IsNullOrEmpty(methodCall))
        {
            methodParameters = actualComponent.GetType().GetMethod(methodCall, methodTypes).GetParameters();
        }

        methodCallOut = methodCall;
        typesOut = methodTypes;

        return methodParameters;
    }

    //pokial sa obsahuje nieco v statickych premennych, ktore si uzivatel nastavil, vrati to a nepytaj sa na nic viac
    object getCustomValueFromDictionaryByName(string name)
    {
        // Produces a public property value from another object's component, or null if the custom
        // switch is off or any entry for the name is absent.
        ObjectID objectIDRes = null;
        object value = null;
        bool enabledRes;

        // The switch has to exist and be true, and an ObjectID entry has to exist, before the
        // other object is resolved.
        if (CustomParameters.TryGetValue(name, out enabledRes) && enabledRes
            && CustomParametersObjectID.TryGetValue(name, out objectIDRes))
        {
            IdentifiableComponent identifiableComponent = ComponentsManager.Instance.TryGetIDComponent(objectIDRes);

            SeriallizableWrapperStringList componentHelper = null; ;
            int componentIndexHelper;

            SeriallizableWrapperStringList fieldHelper = null; ;
            int FieldIndexHelper;

            // The four other entries must be present and the property index below the name list's
            // count; if not, null is returned and the caller uses the typed dictionaries.
            if (identifiableComponent != null
                && CustomParametersComponents.TryGetValue(name, out componentHelper)
                && CustomParametersComponentIndex.TryGetValue(name, out componentIndexHelper)
                && CustomParametersValues.TryGetValue(name, out fieldHelper)
                && CustomParametersValuesIndexes.TryGetValue(name, out FieldIndexHelper)
                && FieldIndexHelper < fieldHelper.myList.Count)
            {
                // componentIndexHelper selects from the other object's components just as
                // ComponentIndex does for the main call.
                Component actualComponent = identifiableComponent.GetComponents<Component>()[componentIndexHelper];

                // GetProperty reads a property, not a field, by the chosen name, and the boxed
                // result is returned unchecked against the parameter type.
                value = actualComponent.GetType().GetProperty(fieldHelper.myList[FieldIndexHelper]).GetValue(actualComponent, null);
            }
        }

        return value;
    }


    /// <summary>
    /// Looks up the value for a parameter name in the dictionary for its type. If none is stored,
    /// it adds a default of 0, empty string, false, a zero vector or null, so the entry exists
    /// afterwards.
    /// </summary>
    public object getValueFromDictionaryByNameAndType(Type type, string name)
    {
        object obj = null;

        // The ScriptableObject branch is tested last with IsSubclassOf, so only derived types
        // reach it.
        if (type.Equals(typeof(int)))
        {
            int value;
            if (!ParamsInt.TryGetValue(name, out value))
            {
                value = 0;
                ParamsInt.Add(name, value);
            }
            obj = value;
        }
        else if (type.Equals(typeof(string)))
        {
            string value;
            if (!ParamsString.TryGetValue(name, out value))
            {
                value = string.Empty;
                ParamsString.Add(name, value);
            }
            obj = value;
        }
        else if (type.Equals(typeof(bool)))
        {
            bool value;
            if (!ParamsBool.TryGetValue(name, out value))
            {
                value = false;
                ParamsBool.Add(name, value);
            }
            obj = value;
        }
        else if (type.Equals(typeof(float)))
        {
            float value;
            if (!ParamsFloat.TryGetValue(name, out value))
            {
                value = 0;
                ParamsFloat.Add(name, value);
            }
            obj = value;
        }
        else if (type.Equals(typeof(Vector2)))
        {
            Vector2 value;
            if (!ParamsVector2.TryGetValue(name, out value))
            {
                value = Vector2.zero;
                ParamsVector2.Add(name, value);
            }
            obj = value;
        }
        else if (type.Equals(typeof(Vector3)))
        {
            Vector3 value;
            if (!ParamsVector3.TryGetValue(name, out value))
            {
                value = Vector3.zero;
                ParamsVector3.Add(name, value);
            }
            obj = value;
        }
        else if (type.Equals(typeof(Double)))
        {
            Double value;
            if (!ParamsDouble.TryGetValue(name, out value))
            {
                value = 0;
                ParamsDouble.Add(name, value);
            }
            obj = value;
        }
        else if (type.IsSubclassOf(typeof(ScriptableObject)))
        {
            ScriptableObject value;
            if (!ParamsScriptableObject.TryGetValue(name, out value))
            {
                // An unassigned ScriptableObject entry is stored as null and returned as null.
                value = null;
                ParamsScriptableObject.Add(name, value);
            }
            obj = value;
        }
        // A type matching none of the branches also returns null, with no dictionary changed.
        return obj;
    }

    /// <summary>
    /// Returns the custom switch for a name, storing false when missing; the next three getters use
    /// the same insert-on-miss pattern.
    /// </summary>
    public bool getEnableInternalValueParameters(string name)
    {
        bool value;
        if (!CustomParameters.TryGetValue(name, out value))
        {
            value = false;
            CustomParameters.Add(name, value);
        }
        return value;
    }

    /// <summary>
    /// A missing entry is stored as a null ObjectID.
    /// </summary>
    public ObjectID getObjectIDCustomParameters(string name)
    {
        ObjectID res;
        if (!CustomParametersObjectID.TryGetValue(name, out res))
        {
            res = null;
            CustomParametersObjectID.Add(name, res);
        }
        return res;
    }

    /// <summary>
    /// The default 0 points at the first component of the GetComponents&lt;Component&gt;() array.
    /// </summary>
    public int getComponentCustomIndexParameters(string name)
    {
        int value;
        if (!CustomParametersComponentIndex.TryGetValue(name, out value))
        {
            value = 0;
            CustomParametersComponentIndex.Add(name, value);
        }
        return value;
    }

    /// <summary>
    /// The default 0 points at the first property name in the matching list.
    /// </summary>
    public int getFieldCustomIndexParameters(string name)
    {
        int value;
        if (!CustomParametersValuesIndexes.TryGetValue(name, out value))
        {
            value = 0;
            CustomParametersValuesIndexes.Add(name, value);
        }
        return value;
    }

    /// <summary>
    /// Builds a new instance via ScriptableObject.CreateInstance and assigns it every serialized
    /// field and GameControllingFlags from this node. The List fields are assigned by reference, so
    /// both nodes share the same list objects.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {

        ReflectionUnityMethodsLogicNode copySetToBasketLogicNode =
            ScriptableObject.CreateInstance<ReflectionUnityMethodsLogicNode>();


        copySetToBasketLogicNode._slotOut1 = this.SlotOut1;

        copySetToBasketLogicNode._objectID
            = this.ObjectID;

        copySetToBasketLogicNode._componentIndex
            = this.ComponentIndex;

        copySetToBasketLogicNode._componentList
            = this.ComponentList;

        copySetToBasketLogicNode._methodsList
            = this.MethodsList;

        copySetToBasketLogicNode._methodIndex
            = this.MethodIndex;

        copySetToBasketLogicNode._paramsBool
            = this.ParamsBool;

        copySetToBasketLogicNode._paramsInt
            = this.ParamsInt;

        copySetToBasketLogicNode._paramsDouble
            = this.ParamsDouble;

        copySetToBasketLogicNode._paramsFloat
            = this.ParamsFloat;

        copySetToBasketLogicNode._paramsString
            = this.ParamsString;

        copySetToBasketLogicNode._paramsScriptableObject
            = this.ParamsScriptableObject;

        copySetToBasketLogicNode._paramsVector2
            = this.ParamsVector2;

        copySetToBasketLogicNode._paramsVector3
            = this.ParamsVector3;

        copySetToBasketLogicNode._customParameters
            = this.CustomParameters;

        copySetToBasketLogicNode._customParametersComponent
            = this.CustomParametersComponents;

        copySetToBasketLogicNode._customParametersComponentIndex
            = this.CustomParametersComponentIndex;

        copySetToBasketLogicNode._customParametersValues
            = this.CustomParametersValues;

        copySetToBasketLogicNode._customParametersObjectID
            = this.CustomParametersObjectID;

        copySetToBasketLogicNode._customParametersValuesIndexes
            = this.CustomParametersValuesIndexes;

        // GameControllingFlags is not declared in this class and is copied along with the node's
        // own fields.
        copySetToBasketLogicNode.GameControllingFlags
            = this.GameControllingFlags;

        return copySetToBasketLogicNode;
    }
}
