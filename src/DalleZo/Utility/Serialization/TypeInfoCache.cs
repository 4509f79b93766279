using System;
using System.Reflection;
using System.Collections;

using CommonUtility;


namespace DalleZo.Utility.Serialization
{
	/// <summary>
	/// Encapsulates class name & assembly name for a particular type
	/// i.e. is a map from Type --&gt; strings
	/// and		 strings  --&gt; Type 
	/// </summary>
	internal class TypeInfoCache
	{

		#region Local data

		/// <summary>
		/// Each type maps to one joined "asm:type" string, and each joined string maps to one type.
		/// </summary>
		private static Hashtable ourTypeToNameMap;
		private static Hashtable ourNameToTypeMap;

		#endregion
		//------------------------------------------------------------------------------------
		// Local methods

			//------------------------------------
		#region TypeInfoCache()
		
		// we add our known simple types, to save the reflection anyway			
		static TypeInfoCache()
		{
			ourTypeToNameMap = new Hashtable();
			ourNameToTypeMap = new Hashtable();

			// types (from system)...
			Add(typeof(object), null, "object");

			Add(typeof(bool), null, "bool");
			Add(typeof(char), null, "char");
			Add(typeof(string), null, "string");
			Add(typeof(byte), null, "byte");
			Add(typeof(sbyte), null, "sbyte");
			Add(typeof(short), null, "int16");
			Add(typeof(int), null, "int32");
			Add(typeof(long), null, "int64");
			Add(typeof(ushort), null, "uint16");
			Add(typeof(uint), null, "uint32");
			Add(typeof(ulong), null, "uint64");
			Add(typeof(decimal), null, "decimal");
			Add(typeof(float), null, "float");
			Add(typeof(double), null, "double");
			Add(typeof(DateTime), null, "DateTime");
			Add(typeof(TimeSpan), null, "TimeSpan");
		}

		#endregion

		//------------------------------------
		#region GetType(string asmName, string typeName)

		/// <summary>
		/// Returns a Type for the passed assembly &amp; type name
		/// sets up cross referencing tables for assemblies and class names ...
		/// </summary>
		public static Type GetType(string asmName, string typeName)
		{
			Param.NotNull(typeName);

			// look up...
			Type found = Find(asmName, typeName);
			if(found != null)
				return found;

			// load and enter into cross-reference table...
			Type loaded = LoadType(asmName, typeName);
			if(loaded != null)
				Add(loaded, asmName, typeName);

			return loaded;
		}

		#endregion
		//------------------------------------
		#region GetNames(Type t, out string asmName, out string typeName)

		/// <summary>
		// Returns names for the passed Type,
		// sets up cross referencing tables for assemblies and class names ...
		/// </summary>
		public static bool GetNames(Type t, out string asmName, out string typeName)
		{
			Param.NotNull(t);
			if(t == null)
			{
				asmName = null;
				typeName = null;
				return false;
			}

			// look up...
			if(Find(t, out asmName, out typeName))
				return true;

			// build names & accumulate in cache...
			typeName = t.FullName;
			// Only the simple assembly name is kept, with no version or key.
			asmName = t.Assembly.GetName().Name;

			// default assembly == no value...
			if(asmName == "mscorlib") asmName = null;

			// The new entry is cached, so later calls for the same type return these names from
			// Find.
			Add(t, asmName, typeName);
			return true;
		}

		#endregion
		//------------------------------------
		#region HasType(Type t)
		
		public static bool HasType(Type t)
		{
			Param.NotNull(t);
			return ourTypeToNameMap.Contains(t);
		}

		#endregion
		//------------------------------------
		#region HasNames(string asmName, string typeName)

		public static bool HasNames(string asmName, string typeName)
		{
			// A null assembly and an empty one join differently: ":T" against "asm:T" only when
			// asm is not empty.
			return ourNameToTypeMap.Contains(JoinNames(asmName, typeName));
		}

		#endregion

		//------------------------------------
		#region JoinNames(string asmName, string  typeName)


		// typename may not contain a colon in any position, nor may the names have leading or trailing space
		private static string JoinNames(string asmName, string  typeName)
		{
			// For example, (null, "int32") gives ":int32" and ("Lib", "A.B") gives "Lib:A.B".
			if(asmName == null)
				return ":" + typeName;

			return  asmName + ":" + typeName;
		}
		
		#endregion

		//------------------------------------
		#region SplitNames(string fullName, out string asmName, out string typeName)
		
		private static bool SplitNames(string fullName, out string asmName, out string typeName)
		{
			// The first colon splits the string, so a colon inside the assembly name would be
			// misread.
			int colonPos = fullName.IndexOf(':');
			if(colonPos < 0)
			{
				asmName = null;
				typeName = null;
				return false;
			}

			// A leading colon means no assembly, which mirrors JoinNames for null.
			if(colonPos == 0)
			{
				asmName = null;
				typeName = fullName.Substring(1);
				return true;
			}

			asmName = fullName.Substring(0, colonPos);
			typeName = fullName.Substring(colonPos + 1);
			return true;
		}
		#endregion

		//------------------------------------
		#region Add(Type t, string asmName, string typeName)

		private static void Add(Type t, string asmName, string typeName)
		{
			// NOTE if class is already known, we MUST retain the original asmName / typeName because
			// this is the preferred name when we serialize instances of the class...
			string fqn = JoinNames(asmName, typeName);

			// The first name recorded for a type is the one used when writing it.
			if(!ourTypeToNameMap.Contains(t))
				ourTypeToNameMap.Add(t, fqn);

			if(!ourNameToTypeMap.Contains(fqn))
				// Hashtable.Add throws if the same joined name is added twice.
				ourNameToTypeMap.Add(fqn, t);

		}
		#endregion

		//------------------------------------
		#region Find(Type t, out string asmName, out string typeName)
		
		private static bool Find(Type t, out string asmName, out string typeName)
		{
			// find...
			object found = ourTypeToNameMap[t];
			if(found == null)
			{
				asmName = null;
				typeName = null;
				return false;
			}

			return SplitNames((string)found, out asmName, out typeName);
		}
		
		#endregion

		//------------------------------------
		#region Find(string asmName, string typeName)
		
		private static Type Find(string asmName, string  typeName)
		{
			// find...
			object found = ourNameToTypeMap[JoinNames(asmName, typeName)];
			if(found == null)
				return null;

			return (Type)found;
		}
		
		#endregion

		//------------------------------------
		#region LoadType(string asmName, string  typeName)

		private static Type LoadType(string asmName, string typeName)
		{
			// look it up in mscorlib...
			if(typeName == null)
				return null;

			// Type.GetType with no assembly finds types in the core library or the calling
			// assembly.
			Type t = Type.GetType(typeName);
			if(t != null)
				return t;

			if(asmName != null && asmName.Length > 0)
			{
				// is it already loaded?...
				AppDomain dom = AppDomain.CurrentDomain;
				Assembly[] assemblies = dom.GetAssemblies();
				foreach(Assembly asm in assemblies)
				{
					string lname = asm.GetName().Name;

					// The first loaded assembly whose simple name matches decides the result, even
					// if it lacks the type.
					if(lname == asmName)
						return asm.GetType(typeName);
				}

				// load assembly...
				Assembly loaded = null;
				
				try
				{
					// Load failures are swallowed here, so an unknown assembly just gives a null
					// type.
					loaded = Assembly.LoadWithPartialName(asmName);
				}
				catch
				{
					loaded = null;
				}

				if(loaded != null)
					return loaded.GetType(typeName);
			}

			return null;
		} 

		#endregion

	}
}
