/*
 * Wraps a function so that callers see and pass the argument types the converters accept. Call
 * converts each argument that has a converter and forwards to the wrapped function; a null
 * converter slot passes its argument through unchanged.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class FunctionWithImplicitConversionsShim : Function
	{
		private Function myInnerFunction;

		private ImplicitTypeCoverter[] myConverters;

		public FunctionWithImplicitConversionsShim(Function f, ImplicitTypeCoverter[] converters)
		{
			CommonUtility.Param.NotNull(f, converters);
			CommonUtility.Param.Check(f.GetParameterTypes().Length == converters.Length);

			myInnerFunction = f;
			myConverters = converters;
		}

		#region Function Members

		public System.Type GetReturnType()
		{
			return myInnerFunction.GetReturnType();
		}

		public System.Type[] GetParameterTypes()
		{
			// Each converted slot reports the converter's source type, so a double parameter fed
			// from int reports int.
			System.Type[] types = myInnerFunction.GetParameterTypes();
			for (int i = 0; i < types.Length; i++)
			{
				if (myConverters[i] != null)
					types[i] = myConverters[i].GetSourceType();
			}

			return types;
		}

		public object Call(object[] parameters)
		{
			// Conversion rewrites the caller's parameters array in place before forwarding.
			CommonUtility.Param.Check(parameters.Length == myConverters.Length);

			for (int i = 0; i < parameters.Length; i++)
			{
				if (myConverters[i] != null)
					parameters[i] = myConverters[i].Convert(parameters[i]);
			}

			return myInnerFunction.Call(parameters);
		}

		public string GetName()
		{
			return myInnerFunction.GetName();
		}

		public string[] GetParameterDiscriminators()
		{
			return myInnerFunction.GetParameterDiscriminators();
		}

		#endregion
	}
}
