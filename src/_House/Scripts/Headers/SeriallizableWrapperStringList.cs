/*
 * Serializable holder for a string list that starts empty, not null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SeriallizableWrapperStringList
{
    public List<string> myList = new List<string>();
}
