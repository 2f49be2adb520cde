/*
 * Serializable holder that stores a type as its assembly-qualified name, resolves it with
 * Type.GetType and can create an instance of it; TypePickerQualifier attaches a Type to a field.
 */
using System;
using UnityEngine;

namespace Midavel.GameTemplate
{
	[Serializable]
	public class TypePicker
	{
		public string AssemblyQualifiedName;

		/// <summary>
		/// Equals the name of the field above, so code working with serialized properties can find
		/// it by this string.
		/// </summary>
		public static string SerializedPropertyName = "AssemblyQualifiedName";

		public Type PickedType
		{
			// Type.GetType returns null when the name does not resolve.
			get { return Type.GetType(AssemblyQualifiedName); }
		}

		public object GetNewGenericObject()
		{
			// Activator.CreateInstance needs a public parameterless constructor and throws when
			// PickedType is null.
			return Activator.CreateInstance(PickedType);
		}
	}

	public class TypePickerQualifier : PropertyAttribute
	{
		public Type type;

		public TypePickerQualifier(Type type)
		{
			this.type = type;
		}
	}
}
