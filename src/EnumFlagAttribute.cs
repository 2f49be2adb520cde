/*
 * Field attribute with an optional name string and no behaviour of its own.
 */
using UnityEngine;
public class EnumFlagAttribute : PropertyAttribute
{
	public string name;

	public EnumFlagAttribute() { }
	public EnumFlagAttribute(string name)
	{
		this.name = name;
	}
}
