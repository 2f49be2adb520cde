/*
 * Field attribute carrying a parent Type and a flag for whether its subclasses are included; it
 * only stores these values.
 */
using System;
using UnityEngine;

public class ConstStringPicker : PropertyAttribute
{
    public Type ParentType;
    public bool IncludeSubclasses;
    public ConstStringPicker(Type parentType, bool includeSubclasses = false)
    {
        ParentType = parentType;
        IncludeSubclasses = includeSubclasses;
    }
}
