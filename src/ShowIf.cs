using System;
using UnityEngine;

/// <summary>
/// Only show a field when a bool value is true
/// </summary>
[AttributeUsage(AttributeTargets.Field
				| AttributeTargets.Property
				| AttributeTargets.Struct
				| AttributeTargets.Class, Inherited = true)]
public class ShowIf : PropertyAttribute
{
	public bool HideInInspector;
	public string Conditional = string.Empty;
	public string enumValue;
	public float floatValue;
	public bool isBool;
	public bool isEnum;
	public bool isFloatHigherThan;

	//This constructor is for a boolean
	public ShowIf(string boolVariable, bool hide)
	{
		Conditional = boolVariable;
		HideInInspector = hide;
		isBool = true;
	}

	//This constructor is for an Enum
	public ShowIf(string enumInstance, string enumState)
	{
		Conditional = enumInstance;
		enumValue = enumState;
		HideInInspector = true;
		isEnum = true;
	}

	//This constructor is for an Enum
	public ShowIf(string enumInstance, string enumState, bool hide)
	{
		Conditional = enumInstance;
		enumValue = enumState;
		HideInInspector = hide;
		isEnum = true;
	}

	//This constructor is for a float
	public ShowIf(string floatVariable, float higherThan, bool hide)
	{
		Conditional = floatVariable;
		floatValue = higherThan;
		HideInInspector = hide;
		isFloatHigherThan = true;
	}
}
