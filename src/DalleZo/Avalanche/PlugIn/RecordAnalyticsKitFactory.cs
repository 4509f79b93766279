/*
 * Wraps a kit in a runtime proxy that exposes the kit's own interfaces plus DomObject. Every call
 * on the proxy reaches MyDynamicProxyMethodCall. Calls matching GetRecordFor, GetFields,
 * IsValidSymbol or IsValidSymbolBeginning, by name and exact signature, are invoked on the
 * RecordAnalyticsManager singleton, so symbols that carry analytics are resolved there. All other
 * calls first have their SymbolName arguments stripped of analytics and are then invoked on the
 * wrapped kit.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

using DalleZo.Utility;

using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.InstrumentSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.PlugIn
{
	public class RecordAnalyticsKitFactory {
		internal static Kit Create(Kit baseKit) {
			return CreateDynamicProxy(baseKit) as Kit;
		}

		/// <summary>
		/// Each proxy's target keeps its own base kit, so earlier proxies still forward to theirs.
		/// </summary>
		static private object CreateDynamicProxy(Kit baseKit) {
			Type[] interfaces = GetDynamicProxyInterfaces(baseKit);
			// The lambda captures this call's baseKit, which is how the fallback branch knows
			// where to forward.
			return DynamicProxy.Create((proxy, method, parameters) => MyDynamicProxyMethodCall(baseKit, proxy, method, parameters), interfaces);
		}

		/// <summary>
		/// Takes every interface of the kit's runtime type and appends DomObject only when it is
		/// not already present, so the proxy never lists it twice.
		/// </summary>
		static private Type[] GetDynamicProxyInterfaces(Kit baseKit) {
			Type[] kitInterfaces = baseKit.GetType().GetInterfaces();
			ArrayList interfaces = new ArrayList(kitInterfaces);

			if (!interfaces.Contains(typeof(DomObject)))
				interfaces.Add(typeof(DomObject));

			return (Type[])interfaces.ToArray(typeof(Type));
		}

		/// <summary>
		/// Accepts GetRecordFor(SymbolName) and GetRecordFor(SymbolName, bool) returning Record;
		/// any other overload falls through to the base kit with its symbols stripped.
		/// </summary>
		static private bool IsGetRecordForMethod(MethodInfo method) {
			if (method.Name != "GetRecordFor")
				return false;

			if (method.ReturnType != typeof(Record))
				return false;

			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != 1 && parameters.Length != 2)
				return false;

			if (parameters[0].ParameterType != typeof(SymbolName))
				return false;

			if (parameters.Length == 2 && parameters[1].ParameterType != typeof(bool))
				return false;

			return true;
		}

		/// <summary>
		/// Only the parameterless overload returning RecordField[] is routed to the manager, which
		/// answers with the combined base and analytics fields.
		/// </summary>
		static private bool IsGetFieldsMethod(MethodInfo method) {
			if (method.Name != "GetFields")
				return false;

			if (method.ReturnType != typeof(RecordField[]))
				return false;

			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != 0)
				return false;

			return true;
		}

		static private bool IsIsValidSymbolMethod(MethodInfo method) {
			if (method.Name != "IsValidSymbol")
				return false;

			if (method.ReturnType != typeof(bool))
				return false;

			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != 1)
				return false;

			if (parameters[0].ParameterType != typeof(string))
				return false;

			return true;
		}

		static private bool IsIsValidSymbolBeginningMethod(MethodInfo method) {
			if (method.Name != "IsValidSymbolBeginning")
				return false;

			if (method.ReturnType != typeof(bool))
				return false;

			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != 1)
				return false;

			if (parameters[0].ParameterType != typeof(string))
				return false;

			return true;
		}

		/// <summary>
		/// Rewrites the argument array in place, so the stripped names are what the following
		/// Invoke passes to the base kit.
		/// </summary>
		static private void ModifySymbolNames(object[] parameters) {
			// convert all SymbolNames into a record SymbolName, to remove any analytics
			for ( int i = 0; i < parameters.Length; i++ ) {
				// A null argument is not a SymbolName and is passed through unchanged.
				if (parameters[i] is SymbolName) {
					SymbolName symName = (SymbolName)parameters[i];
					string noanalyticsVersion = AnalyticsSignatureParser.StripAnalyticsFromSymbolName(symName.Value);
					parameters[i] = new SymbolName(noanalyticsVersion);
				}
			}
		}

		/// <summary>
		/// The four routed branches never use baseKit; only the final branch forwards to it, after
		/// rewriting the arguments.
		/// </summary>
		static private object MyDynamicProxyMethodCall(Kit baseKit, object proxy, MethodInfo method, object[] parameters) {
			if (IsGetRecordForMethod(method)) {
				return method.Invoke(RecordAnalyticsManager.Instance, parameters);
			} else if (IsGetFieldsMethod(method)) {
				return method.Invoke(RecordAnalyticsManager.Instance, parameters);
			} else if (IsIsValidSymbolMethod(method)) {
				return method.Invoke(RecordAnalyticsManager.Instance, parameters);
			} else if (IsIsValidSymbolBeginningMethod(method)) {
				return method.Invoke(RecordAnalyticsManager.Instance, parameters);
			} else {
				ModifySymbolNames(parameters);
				return method.Invoke(baseKit, parameters);
			}
		}
	}
}
