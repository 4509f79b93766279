/*
 * Records a type as its assembly's full name plus its own full name, a serializable form stored in
 * the reflection manifest, and turns it back into a Type on demand. RCMemberInfo adds a member
 * name to that record.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using DalleZo.Utility;
using DalleZo.Utility.Serialization;

namespace DalleZo.Utility.ReflectionCache
{
	[Serializable]
	public class RCItemInfo
	{
		public readonly string AssemblyName;
		public readonly string TypeName;

		public RCItemInfo(Type type)
		{
			AssemblyName = type.Assembly.FullName;
			TypeName = type.FullName;
		}

		/// <summary>
		/// Searches the loaded assemblies for an exact full-name match first, then falls back to
		/// LoadWithPartialName. A failed load or lookup returns null instead of throwing.
		/// </summary>
		public Type CreateType()
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach (Assembly assembly in assemblies)
				if (assembly.FullName == AssemblyName)
					return assembly.GetType(TypeName);

			Assembly originalAssembly = null;

			try
			{
				originalAssembly = Assembly.LoadWithPartialName(AssemblyName);
			}
			catch (Exception)
			{
				originalAssembly = null;
			}

			if (originalAssembly == null)
				return null;

			Type type;

			try
			{
				type = originalAssembly.GetType(TypeName);
			}
			catch (Exception)
			{
				type = null;
			}

			return type;
		}
	}

	[Serializable]
	public class RCMemberInfo : RCItemInfo
	{
		public readonly string MemberName;

		public RCMemberInfo(Type type, string field)
			:
			base(type)
		{
			MemberName = field;
		}
	}
}
