/*
 * Generates at run time a sealed class that implements a set of interfaces. Each method packs its
 * arguments into an object array and calls DynamicProxyTarget.Invoke with the proxy, the
 * interface's MethodInfo and that array. The result of Invoke is unboxed, cast or dropped to match
 * the return type. Generated types are cached in a static repository matched by their interface
 * set, so Create emits a type once per set and afterwards only constructs an instance around the
 * supplied target.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Reflection.Emit;
using System.Collections;
using CommonUtility;

namespace DalleZo.Utility
{
	public class DynamicProxy
	{
		static private DynamicProxyTypeRepository ourTypeRepository = new DynamicProxyTypeRepository();

		static private Type[] GetParameterTypes(ParameterInfo[] par)
		{
			Type[] result = new Type[par.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = par[i].ParameterType;
			return result;
		}

		/// <summary>
		/// GetInterfaces on an interface yields every interface it inherits, and GetMethods on an
		/// interface returns only its own members, so base interfaces must be added for their
		/// methods to get bodies.
		/// </summary>
		static private Type[] GetAllInterfaces(Type[] interfaces)
		{
			ArrayList result = new ArrayList();
			foreach (Type ifc in interfaces)
			{
				if (!result.Contains(ifc))
					result.Add(ifc);
				foreach (Type baseIfc in ifc.GetInterfaces())
					if (!result.Contains(baseIfc))
						result.Add(baseIfc);
			}
			return (Type[]) result.ToArray(typeof(Type));
		}

		static private Type CreateType(Type[] interfaces)
		{
			CommonUtility.Param.ArrayNotNull(interfaces);
			for (int i = 0; i < interfaces.Length; i++)
			{
				if (!interfaces[i].IsInterface)
					throw new System.ArgumentException("DynamicProxy.CreateType: one of the parameters is not an interface");
			}

			// A fresh GUID in the assembly name keeps every generated assembly distinct while all
			// the types share one simple name.
			Guid guid = Guid.NewGuid();

			AssemblyName name = new AssemblyName();
			name.Name = "tempfile" + guid.ToString();
			AssemblyBuilder assemblyBuilder = Thread.GetDomain().DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
			ModuleBuilder moduleBuilder     = assemblyBuilder.DefineDynamicModule("TheOnlyModule");
			TypeBuilder typeBuilder         = moduleBuilder.DefineType("GeneratedDynamicProxy",
																	   TypeAttributes.Public | TypeAttributes.Sealed,
																	   typeof(object),
																	   interfaces);

			FieldBuilder targetField = typeBuilder.DefineField("myTarget", typeof(DynamicProxyTarget), FieldAttributes.Private);
			ConstructorBuilder constructor = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[] {typeof (DynamicProxyTarget)});
			// The constructor calls object's parameterless constructor and then stores its single
			// argument in myTarget.
			ILGenerator ctrIL = constructor.GetILGenerator();
			ctrIL.Emit(OpCodes.Ldarg_0);
			ctrIL.Emit(OpCodes.Call, typeof(object).GetConstructor(new Type[0]));	// No parameters
			ctrIL.Emit(OpCodes.Ldarg_0);
			ctrIL.Emit(OpCodes.Ldarg_1);
			ctrIL.Emit(OpCodes.Stfld, targetField);
			ctrIL.Emit(OpCodes.Ret);

			// The expansion comes after DefineType, so the type declares only the requested
			// interfaces, while bodies are generated for inherited methods too.
			interfaces = GetAllInterfaces(interfaces);

			for (int i = 0; i < interfaces.Length; i++)
			{
				MethodInfo[] ifcMethods = interfaces[i].GetMethods();
				MethodBuilder[] methodBuilders = new MethodBuilder[ifcMethods.Length];
				for (int j = 0; j < ifcMethods.Length; j++)
				{
					// Method header
					MethodInfo ifcMethod = ifcMethods[j];
					Type[] paraTypes = GetParameterTypes(ifcMethod.GetParameters());
					// Family combined with FamANDAssem sets the access bits to the same value as
					// Public. With Virtual and Final, the runtime can map each method to the
					// interface method of the same name and signature without an explicit
					// override.
					MethodBuilder methodBuilder = typeBuilder.DefineMethod(ifcMethod.Name,
												MethodAttributes.Family | MethodAttributes.Final | MethodAttributes.FamANDAssem | MethodAttributes.Virtual,
												ifcMethod.CallingConvention,
												ifcMethod.ReturnType,
												paraTypes);
					methodBuilders[j] = methodBuilder;

					// Method body
					ILGenerator methodIL = methodBuilder.GetILGenerator();

					LocalBuilder paraValues = methodIL.DeclareLocal(typeof(object[]));

					// Example: for M(int a, string b) the array has length 2; a is boxed into slot
					// 0 and b is stored as is into slot 1.
					methodIL.Emit(OpCodes.Ldc_I4, paraTypes.Length);
					methodIL.Emit(OpCodes.Newarr, typeof(object));			//  Create an array
																			// Array in on stack

					methodIL.Emit(OpCodes.Stloc, paraValues);				//  Store array for later use

					for (int paraIndex = 0; paraIndex < paraTypes.Length; paraIndex++)
					{
						Type paraType = paraTypes[paraIndex];
						methodIL.Emit(OpCodes.Ldloc, paraValues);			// Array on stack
						methodIL.Emit(OpCodes.Ldc_I4, paraIndex);			// Array and index on stack
						// IL argument 0 is this, so interface parameter i is IL argument i+1.
						methodIL.Emit(OpCodes.Ldarg, (short) (paraIndex + 1));// On stach: array, index, parameter
						if (paraType.IsValueType)
							methodIL.Emit(OpCodes.Box, paraType);
						methodIL.Emit(OpCodes.Stelem_Ref);					// One slot in the array has been filled
					}

					//  Method invocation on calling target
					methodIL.Emit(OpCodes.Ldarg_0);							// Load this
					methodIL.Emit(OpCodes.Ldfld, targetField);				// Keeping targetfield on stack
					methodIL.Emit(OpCodes.Ldarg_0);							// Load this
					// ldtoken followed by GetMethodFromHandle passes Invoke the interface's
					// MethodInfo, not the generated method.
					methodIL.Emit(OpCodes.Ldtoken, ifcMethod);				// Load this method
					methodIL.Emit(OpCodes.Call, typeof(System.Reflection.MethodBase).GetMethod("GetMethodFromHandle", new Type[]{typeof(System.RuntimeMethodHandle)}));
																			// Method on stack (above targetField
					// Load the parameter array on stack
					methodIL.Emit(OpCodes.Ldloc, paraValues);				// On stack: argument array
					methodIL.Emit(OpCodes.Callvirt, typeof(DynamicProxyTarget).GetMethod("Invoke"));

					// Invoke returns object: a value type is unboxed and copied out, another
					// reference type is cast, object passes through, and a void method discards
					// the result.
					if (ifcMethod.ReturnType != typeof(void))
					{
						if (ifcMethod.ReturnType != typeof(object))
						{
							if (ifcMethod.ReturnType.IsValueType)
							{
								methodIL.Emit(OpCodes.Unbox, ifcMethod.ReturnType);
								methodIL.Emit(OpCodes.Ldobj, ifcMethod.ReturnType);
							}
							else
								methodIL.Emit(OpCodes.Castclass, ifcMethod.ReturnType);
						}
					}
					else // void method
						methodIL.Emit(OpCodes.Pop); // Pop the unused retrun value

					methodIL.Emit(OpCodes.Ret);								// On stack: Return value
				}

				// Create the properties
				// The added properties will not recurr to the target.
				PropertyInfo[] ifcProperties = interfaces[i].GetProperties();
				// Each property is declared with no accessors attached; its get_ and set_ methods
				// already appear in GetMethods and were given forwarding bodies above.
				foreach(PropertyInfo pInfo in ifcProperties)
				{
					PropertyBuilder propBuilder = typeBuilder.DefineProperty(pInfo.Name, pInfo.Attributes, pInfo.PropertyType, new Type[] {pInfo.PropertyType});
				}
				
				EventInfo[] ifcEvents = interfaces[i].GetEvents();
				foreach(EventInfo eInfo in ifcEvents)
				{
					EventBuilder eventBuilder = typeBuilder.DefineEvent(eInfo.Name, eInfo.Attributes, eInfo.EventHandlerType);
					for (int j = 0; j < methodBuilders.Length; j++)
					{
						// Events get their add and remove builders linked by matching each
						// accessor MethodInfo to the builder at the same index.
						if (ifcMethods[j] == eInfo.GetAddMethod())
							eventBuilder.SetAddOnMethod(methodBuilders[j]);
						if (ifcMethods[j] == eInfo.GetRemoveMethod())
							eventBuilder.SetRemoveOnMethod(methodBuilders[j]);
					}
				}
			}


			Type type = typeBuilder.CreateType();

			return type;
		}

		static private Type FindType(Type[] interfaces)
		{
			return ourTypeRepository.Find(interfaces);
		}

		static private Type FindOrCreateType(Type[] interfaces)
		{
			Type result = FindType(interfaces);
			if (result == null)
			{
				result = CreateType(interfaces);
				ourTypeRepository.Add(result);
			}
			return result;
		}

		static public object Create(DynamicProxyTarget target, Type[] interfaces)
		{
			Type t = FindOrCreateType(interfaces);
			return t.GetConstructor(new Type[] {typeof(DynamicProxyTarget)}).Invoke(new object[] {target});
		}
	}

	internal class DynamicProxyTypeRepository : CollectionBase
	{
		public void Add(Type t)
		{
			List.Add(t);
		}

		/// <summary>
		/// A type matches when it implements exactly as many interfaces as requested and contains
		/// each one, in any order; for example, a request for [IA, IB] matches GetInterfaces [IB,
		/// IA].
		/// </summary>
		public bool IsMatch(Type[] interfaces, Type t)
		{
			ArrayList tsInterfaces = new ArrayList(t.GetInterfaces());
			if (tsInterfaces.Count != interfaces.Length)
				return false;
			foreach(Type i in interfaces)
				if (!tsInterfaces.Contains(i))
					return false;
			return true;
		}

		public Type Find(Type[] interfaces)
		{
			foreach(Type t in List)
				if (IsMatch(interfaces, t))
					return t;
			return null;
		}
	}
}
