/*
 * Holds registered functions and implicit type converters and resolves a call by name and argument
 * types. An exact match, where every argument type is assignable to the declared parameter, wins
 * outright. Otherwise each candidate that can be reached by converting the arguments that do not
 * fit is wrapped in a shim. One shim gives a found result, several give an ambiguous result and
 * none gives a not-found result. Copying and merging append entries without removing duplicates.
 */
namespace DalleZo.Avalanche.Expressions
{
	using System;
	using System.Collections;

	public class FunctionCollection : FunctionFinder
	{
		private bool myIsAggregationModifiable;

		private readonly ArrayList myFunctions = new ArrayList();
		private readonly ArrayList myImplicitCoversions = new ArrayList();

		public FunctionCollection()
		{
		}

		/// <summary>
		/// IsAggregationModifiable is not copied, so the copy starts with it false.
		/// </summary>
		public FunctionCollection(FunctionCollection other)
		{
			CommonUtility.Param.NotNull(other);

			myFunctions.AddRange(other.myFunctions);
			myImplicitCoversions.AddRange(other.myImplicitCoversions);
		}

		public bool IsAggregationModifiable { get => myIsAggregationModifiable;
			set => myIsAggregationModifiable = value;
		}

		public void Add(FunctionCollection other)
		{
			CommonUtility.Param.NotNull(other);

			myFunctions.AddRange(other.myFunctions);
			myImplicitCoversions.AddRange(other.myImplicitCoversions);
		}

		public void Add(Function f)
		{
			CommonUtility.Param.NotNull(f);

			myFunctions.Add(f);
		}

		public void Add(Function[] fs)
		{
			CommonUtility.Param.ArrayNotNull(fs);

			foreach (Function f in fs)
				Add(f);
		}

		public void Add(ImplicitTypeCoverter tc)
		{
			CommonUtility.Param.NotNull(tc);

			myImplicitCoversions.Add(tc);
		}

		public void Add(ImplicitTypeCoverter[] tcs)
		{
			CommonUtility.Param.ArrayNotNull((object[])tcs);

			myImplicitCoversions.AddRange(tcs);
		}

		public FunctionSearchResult FindMatchingFunction(string name, Type[] parameterTypes)
		{
			CommonUtility.Param.NotNull(name);
			CommonUtility.Param.ArrayNotNull(parameterTypes);

			Function func = null;

			var matches = new ArrayList();

			// Functions are checked in registration order, so a later exact match replaces an
			// earlier one in func.
			foreach (Function f in myFunctions)
			{
				Type[] functionParams = f.GetParameterTypes();
				// Each function's discriminator array is indexed by parameter position, so it
				// needs at least as many entries as parameters.
				string[] functionParamDescs = f.GetParameterDiscriminators();

				if (f.GetName() == name && functionParams.Length == parameterTypes.Length)
				{
					int assignableCount = 0;

					for (int i = 0; i < parameterTypes.Length; i++)
					{
						if (functionParams[i].IsAssignableFrom(parameterTypes[i]))
							assignableCount++;
					}

					if (assignableCount == parameterTypes.Length)
					{
						func = f;
					}
					else
					{
						bool canBeMatched = true;
						var converters = new ImplicitTypeCoverter[parameterTypes.Length];

						for (int j = 0; j < parameterTypes.Length; j++)
						{
							if (!functionParams[j].IsAssignableFrom(parameterTypes[j]))
							{
								bool foundConversion = false;

								// The first converter in registration order wins. Its source must
								// accept the argument and its target must fit the parameter, and
								// its discriminator must be null, the parameter's must be null, or
								// both must be equal. With an int argument and a double parameter,
								// a null-discriminator int-to-double converter qualifies.
								foreach (ImplicitTypeCoverter tc in myImplicitCoversions)
								{
									if (tc.GetSourceType().IsAssignableFrom(parameterTypes[j]) &&
										functionParams[j].IsAssignableFrom(tc.GetTargetType()))
									{
										string d = tc.GetDiscriminator();

										if (d == null || functionParamDescs[j] == null || d.Equals(functionParamDescs[j]))
										{
											foundConversion = true;
											converters[j] = tc;
											break;
										}
									}
								}

								if (!foundConversion)
								{
									canBeMatched = false;
									break;
								}
							}
						}

						// A conversion slot stays null wherever the argument already fits, and the
						// shim leaves such arguments untouched.
						if (canBeMatched)
							matches.Add(new FunctionWithImplicitConversionsShim(f, converters));
					}
				}
			}

			// An exact match wins even when conversion matches also exist.
			if (func != null)
				return new FunctionFoundSearchResult(func);
			else if (matches.Count == 1)
				return new FunctionFoundSearchResult((Function)matches[0]);
			else if (matches.Count == 0)
				return new FunctionNotFoundSearchResult();
			else
				return new MultipleFunctionsFoundSearchResult((Function[]) matches.ToArray(typeof(Function)));
		}
	}
}
