/*
 * Extension method that reads a field or property value through its MemberInfo. Other member kinds
 * throw NotImplementedException.
 */
using System.Reflection;

namespace JalveRa
{
	public static class RalneLio
	{
		public static object GetValue(this MemberInfo memberInfo, object forObject)
		{
			switch (memberInfo.MemberType)
			{
				case MemberTypes.Field:
					return ((FieldInfo)memberInfo).GetValue(forObject);
				case MemberTypes.Property:
					return ((PropertyInfo)memberInfo).GetValue(forObject, null);
				default:
					throw new System.NotImplementedException();
			}
		}
	}

}
