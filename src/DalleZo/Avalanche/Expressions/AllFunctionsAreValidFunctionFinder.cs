/*
 * Answers every function lookup with a found result. The result holds a placeholder function that
 * echoes the requested name and parameter types, reports object as its return type, and throws
 * NotSupportedException when called.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class AllFunctionsAreValidFunctionFinder : FunctionFinder
	{
		public FunctionSearchResult FindMatchingFunction(string name, System.Type[] parameterTypes)
		{
			return new FunctionFoundSearchResult(new MyFunction(name, parameterTypes));
		}

		/// <summary>
		/// Aggregation is always reported as not modifiable.
		/// </summary>
		public bool IsAggregationModifiable => false;

		private class MyFunction : Function
		{
			private readonly string myName;
			private readonly System.Type[] myParameterTypes;

			public MyFunction(string name, System.Type[] parameterTypes)
			{
				myName = name;
				myParameterTypes = parameterTypes;
			}

			#region Function Members

			public System.Type GetReturnType()
			{
				return typeof(object);
			}

			public System.Type[] GetParameterTypes()
			{
				return myParameterTypes;
			}

			public object Call(object[] parameters)
			{
				throw new System.NotSupportedException();
			}

			public string GetName()
			{
				return myName;
			}

			public string[] GetParameterDiscriminators()
			{
				// There is one null discriminator per parameter, and FunctionCollection treats a
				// null discriminator as matching any converter.
				return new string[(myParameterTypes.Length)];
			}

			#endregion
		}
	}
}
