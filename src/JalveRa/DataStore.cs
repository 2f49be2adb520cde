/*
 * Reads and writes values inside an arbitrary object by string key, using reflection for fields
 * and properties and dictionary lookups for keyed entries. Keys may be dotted paths: the segment
 * before a dot resolves to a member value, and the rest is resolved against that value. GetData
 * tries three lookups in order: a root that is itself a dictionary, then a dictionary one level
 * down, then a reflected member. SetData tries the nested dictionary first and then reflection.
 * Resolved members are cached per type and name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MidaVel.Plugin.LitJson;
using System.Collections;

namespace JalveRa
{
	public class DataStore
	{
		public DataStore(object data)
		{
			Data = data;
		}

		public object Data { get; private set; }

		/// <summary>
		/// Pairs a reflected member with the instance it belongs to, so a resolved path can be read
		/// or written later. The default value has null info; it reads as null and ignores writes.
		/// </summary>
		struct MemberDataInfo
		{
			public object data;
			public MemberInfo info;

			public object GetData()
			{
				if (info == null)
				{
					return null;
				}

                // Fields and properties need different reflection calls. For properties the null
                // argument passes no index.
                if(info is FieldInfo)
                {
                    return (info as FieldInfo).GetValue(data);
                }
                else if(info is PropertyInfo)
                {
                    return (info as PropertyInfo).GetValue(data, null);
                }

                return null;
			}

            public void SetData(object value)
			{
				if (info == null)
				{
					return;
				}

				if (info is FieldInfo)
				{
                     (info as FieldInfo).SetValue(data, value);
				}
				else if (info is PropertyInfo)
				{
					 (info as PropertyInfo).SetValue(data, value, null);
				}
			}
		}

        /// <summary>
        /// Cache keyed "TypeFullName:memberName". Only fields and properties are added, and nothing
        /// is removed, so repeated lookups skip GetMember.
        /// </summary>
        private Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>();

		/// <summary>
		/// Resolves a possibly dotted key recursively. For example, "a.b.c" reads member a of data,
		/// recurses with "b.c" on that value, then "c" on the next. A null value at any step
		/// returns the default. At the last segment, data.GetType() needs a non-null data.
		/// </summary>
		private MemberDataInfo GetMemberInfo(string dataKey, object data)
		{
			if(dataKey.Contains("."))
			{
				int nextTrailIndex = dataKey.IndexOf('.');
				string subkey = dataKey.Substring(0, nextTrailIndex);

				MemberDataInfo subMemberInfo = GetMemberInfo(subkey, data);
				object valueFromSubKey = subMemberInfo.GetData();

				if(valueFromSubKey != null)
				{
					return GetMemberInfo(dataKey.Substring(nextTrailIndex+1), valueFromSubKey);
				}
				else
				{
					return default(MemberDataInfo);
				}
			}

            Type dataType = data.GetType();
            // The type name is part of the key because the same member name can belong to
            // different types at different depths of a path.
            string key = dataType.FullName + ":" + dataKey;
            if (!members.ContainsKey(key))
            {
                // GetMember matches public members by exact, case-sensitive name, and only the
                // first returned is used. A method or an unknown name caches nothing, so the
                // default is returned.
                MemberInfo[] infos = data.GetType().GetMember(dataKey);

                if (infos != null && infos.Length > 0)
                {
                    MemberInfo mi = infos[0];
                    if (mi is PropertyInfo || mi is FieldInfo)
                    {
                        members.Add(key, mi);
                    }
                }
            }

            if (members.ContainsKey(key))
            {
                MemberDataInfo mdi = new MemberDataInfo();
                mdi.info = members[key];
                mdi.data = data;
                return mdi;
            }

            return default(MemberDataInfo);
		}

		public MemberInfo GetMemberInfo(string dataKey)
		{
			return GetMemberInfo(dataKey, this.Data).info;
		}

        /// <summary>
        /// A null or missing result gives defaultValue. Otherwise the value is cast directly
        /// outside the try block, so a boxed long asked for as int throws InvalidCastException
        /// unwrapped.
        /// </summary>
        public T GetData<T>(string dataKey, T defaultValue)
        {
            object result = GetData(dataKey);

			if (result == null)
			{
				return defaultValue;
			}
			else
			{
				return (T)result;
			}
        }

		/// <summary>
		/// A root that is itself a dictionary is indexed with the whole key, dots included, so
		/// dotted paths are not walked in that case.
		/// </summary>
		public object GetData(string dataKey)
		{
            object result = null;
            try
            {
                if (Data is IDictionary)
                {
                    return (Data as IDictionary)[dataKey];
                }
                else if (TryGetDictionaryData(dataKey, Data, out result))
                {
                    return result;
                }

				return GetMemberInfo(dataKey, Data).GetData();
            }
            catch (Exception e)
            {
                // Only the original message survives; the original exception type and inner
                // exception are not kept.
                throw new Exception(e.Message);
            }
		}

        /// <summary>
        /// Writes through a one-level nested dictionary when the key names one, otherwise through
        /// the reflected member. An unresolved path is ignored silently because the default member
        /// info skips writes.
        /// </summary>
        public void SetData(string dataKey, object value)
        {
            try
            {
                if (TrySetDictionaryData(dataKey, Data, value))
                {
                    return;
                }

                GetMemberInfo(dataKey, Data).SetData(value);
            }
            catch (Exception e)
            {
                throw new Exception("Error when setting key " + dataKey + " to value " + value + ". Error: " + e.Message);    
			}
        }

        /// <summary>
        /// Handles keys of the form member.entry where the member value is exactly a
        /// Dictionary&lt;,&gt;; subclasses and other IDictionary types fall through. Everything
        /// after the first dot is one entry key. For example, "inventory.coins" returns that entry
        /// if present, and a missing entry returns false so GetData falls back to reflection.
        /// </summary>
        public bool TryGetDictionaryData(string dataKey, object data, out object result)
        {
            result = null;

            if (dataKey.Contains("."))
            {
                int nextTrailIndex = dataKey.IndexOf('.');
                string subkey = dataKey.Substring(0, nextTrailIndex);

                MemberDataInfo subMemberInfo = GetMemberInfo(subkey, data);
                object valueFromSubKey = subMemberInfo.GetData();

                Type t = valueFromSubKey.GetType();
                bool isDictionary = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>);

                if (isDictionary)
                {
                    IDictionary dict = valueFromSubKey as IDictionary;

                    string actualDataKey = dataKey.Substring(nextTrailIndex + 1);
                    if(dict.Contains(actualDataKey))
                    {
                        result = dict[actualDataKey];
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same resolution as TryGetDictionaryData, but it writes. An existing entry is replaced
        /// and a missing one is added, so it returns true whenever the member value is a
        /// Dictionary&lt;,&gt;.
        /// </summary>
        public bool TrySetDictionaryData(string dataKey, object data, object value)
        {
            if (dataKey.Contains("."))
            {
                int nextTrailIndex = dataKey.IndexOf('.');
                string subkey = dataKey.Substring(0, nextTrailIndex);

                MemberDataInfo subMemberInfo = GetMemberInfo(subkey, data);
                object valueFromSubKey = subMemberInfo.GetData();

                Type t = valueFromSubKey.GetType();
                bool isDictionary = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>);

                if (isDictionary)
                {
                    IDictionary dict = valueFromSubKey as IDictionary;

                    string actualDataKey = dataKey.Substring(nextTrailIndex + 1);
                    if (dict.Contains(actualDataKey))
                    {
                        dict[actualDataKey] = value;
                        return true;
                    }
                    else
                    {
                        dict.Add(actualDataKey, value);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Serializes the whole wrapped object with LitJson, including changes made through
        /// SetData.
        /// </summary>
        public string GetAllData()
        {
            return JsonMapper.ToJson(Data);
        }
    }
}
