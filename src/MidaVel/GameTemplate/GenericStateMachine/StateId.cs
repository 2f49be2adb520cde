/*
 * String-backed, serialisable state identifier with value semantics. Equals and GetHashCode both
 * use Value, so two separate instances with the same text match as dictionary keys. The operators
 * compare Value against another StateId or against a plain string.
 */
using System;
using UnityEngine;

namespace MidaVel.GameTemplate.GenericStateMachine
{
	[Serializable]
	public class StateId
	{
		/// <summary>
		/// A mutable static, read once when each instance's default Value is set.
		/// </summary>
		public static string NONE = "NONE";

		public string Value = NONE;

		protected StateId() {}

		public StateId(string id)
		{
			Value = id;
		}

		public override string ToString()
		{
			return Value;
		}
		
		/// <summary>
		/// Another StateId with the same Value is equal; any other type, including a plain string,
		/// is not.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is StateId)
			{
				return Value == ((StateId)obj).Value;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		#region Operator overloading

		/// <summary>
		/// Both operands are dereferenced, so neither may be null.
		/// </summary>
		public static bool operator ==(StateId f1, StateId f2)
		{
			return f1.Value == f2.Value;
		}

		public static bool operator !=(StateId f1, StateId f2)
		{
			return f1.Value != f2.Value;
		}

		public static bool operator ==(StateId f1, string f2)
		{
			return f1.Value == f2;
		}

		public static bool operator !=(StateId f1, string f2)
		{
			return f1.Value != f2;
		}

		#endregion

	}
}
