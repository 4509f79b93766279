/*
 * Compiles a study-language syntax tree into a dynamic .NET class with Reflection.Emit, either
 * saved as a DLL or built in memory, optionally inside another AppDomain. Compile registers
 * outside types and enums, then declares one static method per function before writing any body,
 * so calls between functions resolve whatever their order. Every function then goes through
 * normalization, optimization and IL emission, all sharing one set of finders, one expression type
 * map and one call/index data map. Scalar functions become plain static methods. Vector functions
 * become nested VectorFunction subclasses, plus a static factory that reuses a matching instance
 * from a caller-supplied list. Script variables become static readonly fields filled in
 * declaration order by the static constructor.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using Func=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage.Function;
using FuncAttribute=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage.FunctionAttribute;
using FuncCollection=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage.FunctionCollection;
using VarDec=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage.VariableDeclaration;
using SL=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;
using Stud=DalleZo.Avalanche.TimeSeriesSuite.Studies;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
	/// <summary>
	/// Stateless: every member is static, and each compile builds its own finders and maps, so
	/// separate compiles share nothing beyond the module they write into.
	/// </summary>
	public class StudyLanguageCompiler
	{
        /// <summary>
        /// Normalizes every function in order. Normalization rewrites each body in place and fills
        /// the shared type map that the optimization and compile steps read later.
        /// </summary>
        private static void Normalize(
            FuncCollection functions, FunctionFinder functionFinder, VariableFinder variableFinder,
            EnumFinder enumFinder, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap)
        {
            foreach (Func func in functions)
            {
                Normalize(func, functionFinder, variableFinder, enumFinder, typeMap, functionCallOrIndexedAccessDataMap);
            }
        }

        /// <summary>
        /// Same per-item loop as above, for variable declarations.
        /// </summary>
        private static void Normalize(
            SL.VariableDeclarationCollection variables, FunctionFinder functionFinder, VariableFinder variableFinder,
            EnumFinder enumFinder, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap)
        {
            foreach (VarDec varDec in variables)
            {
                Normalize(varDec, functionFinder, variableFinder, enumFinder, typeMap, functionCallOrIndexedAccessDataMap);
            }
        }

        /// <summary>
        /// Optimizes every function, replacing each body and attribute value with the optimizer's
        /// result. Run it only after Normalize, because the optimizer reads the type map that
        /// Normalize fills.
        /// </summary>
        private static void Optimize(FuncCollection functions, ExpressionTypeMap typeMap, EnumFinder enumFinder)
        {
            foreach (Func func in functions)
            {
                Optimize(func, typeMap, enumFinder);
            }
        }

        /// <summary>
        /// Per-item optimization loop for variable declarations.
        /// </summary>
        private static void Optimize(SL.VariableDeclarationCollection variables, ExpressionTypeMap typeMap, EnumFinder enumFinder)
        {
            foreach (VarDec varDec in variables)
            {
                Optimize(varDec, typeMap, enumFinder);
            }
        }

        /// <summary>
        /// Builds a saveable assembly that holds only the compiled study and writes it to dllName +
        /// ".dll" in the current directory. It uses no additional types, so the study sees only the
        /// classes named in its using clauses.
        /// </summary>
        public static Assembly CompileToDll(SL.AbstractSyntaxTree ast, string dllName)
        {
            AssemblyName assemblyname = new AssemblyName();
            assemblyname.Name = dllName;
            // The emitted assembly takes the compiler's own assembly version, so a saved study
            // carries the version of the compiler that produced it.
            assemblyname.Version = typeof(StudyLanguageCompiler).Assembly.GetName().Version;
            AssemblyBuilder assemblyBuilder =
                AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyname, AssemblyBuilderAccess.RunAndSave);
            // Giving the module the same file name that Save writes keeps the manifest and the
            // code in a single file.
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("TheOnlyModule", dllName + ".dll");

            // Adds an unmanaged version resource built from the assembly's name and version. It is
            // written out when Save runs, so it has to come before Save.
            assemblyBuilder.DefineVersionInfoResource();
            Compile(ast, moduleBuilder, new Type[0]);

            // Save may only follow Compile, because Compile creates every type. A type builder
            // that was never created could not be saved.
            assemblyBuilder.Save(dllName + ".dll");

            return assemblyBuilder;
        }

        /// <summary>
        /// Convenience overload that compiles with no extra types to link against.
        /// </summary>
        public static DynamicTypeIdentifier CompileToType(SL.AbstractSyntaxTree ast, AppDomain appDomain)
        {
            return CompileToType(ast, appDomain, new DynamicTypeIdentifier[0]);
        }

        /// <summary>
        /// Returns an identifier instead of a Type, so the result can be handed back across an
        /// AppDomain boundary. additionalTypesToUse lists earlier compiled studies whose functions,
        /// variables and module enums this study may use.
        /// </summary>
        public static DynamicTypeIdentifier CompileToType(SL.AbstractSyntaxTree ast, AppDomain appDomain, DynamicTypeIdentifier[] additionalTypesToUse)
        {
            // For a foreign domain, the compile runs inside that domain through a serializable
            // shim. Its Execute calls back into this method with that domain as the current one,
            // so the else branch below does the actual work there.
            if (appDomain != AppDomain.CurrentDomain)
            {
                MyDomainCallBackShim domainCallBackShim = new MyDomainCallBackShim(ast, additionalTypesToUse);
                appDomain.DoCallBack(domainCallBackShim.Execute);
                // DoCallBack returns nothing, so the result is read from the container the shim
                // carries once the callback has finished.
                return domainCallBackShim.RetType.DynamicTypeIdentifier;
            }
            else
            {
                // Turns each identifier back into a live Type inside this domain, so the finders
                // can reflect over it.
                Type[] typesToUse = new Type[additionalTypesToUse.Length];
                for (int i = 0; i < typesToUse.Length; ++i)
                {
                    typesToUse[i] = additionalTypesToUse[i].ExtractType();
                }
                AssemblyName assemblyName = new AssemblyName();
                // A fresh Guid makes each temporary assembly name unique, so repeated compiles in
                // one domain never clash.
                assemblyName.Name = "tempfile" + Guid.NewGuid().ToString();
                // Run-only access: the assembly lives in memory and cannot be saved.
                AssemblyBuilder assemblyBuilder = appDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
                ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("TheOnlyModule");
                Type compiledType = Compile(ast, moduleBuilder, typesToUse);
                return new DynamicTypeIdentifier(compiledType);
            }
        }

        /// <summary>
        /// Carries the tree and the extra type identifiers into another AppDomain for DoCallBack.
        /// It has to be serializable because its Execute method is the callback target.
        /// </summary>
        [Serializable]
        private class MyDomainCallBackShim
        {
            private SL.AbstractSyntaxTree myAst;
            private DynamicTypeIdentifier[] myAdditionalTypes;
            /// <summary>
            /// Holds the result, because the cross-domain callback delegate cannot return a value.
            /// </summary>
            private DynamicTypeIdentifierContainer myRetType = new DynamicTypeIdentifierContainer();
            
            public MyDomainCallBackShim(SL.AbstractSyntaxTree ast, DynamicTypeIdentifier[] additionalTypesToUse)
            {
                myAst = ast;
                myAdditionalTypes = additionalTypesToUse;
            }

            /// <summary>
            /// Runs in the target domain. AppDomain.CurrentDomain there equals the domain
            /// CompileToType was given, so the nested call compiles locally instead of recursing
            /// again.
            /// </summary>
            public void Execute()
            {
                myRetType.DynamicTypeIdentifier = StudyLanguageCompiler.CompileToType(myAst, AppDomain.CurrentDomain, myAdditionalTypes);
            }

            public DynamicTypeIdentifierContainer RetType
            {
                get { return myRetType; }
            }
        }

        /// <summary>
        /// Core compile. Order matters: types are registered first, then enums are defined, then
        /// all function signatures are declared, then bodies are normalized, optimized and emitted,
        /// then variables are handled, and finally types are created. Each later step looks up
        /// names that the earlier steps registered. Returns the created outer class.
        /// </summary>
        public static Type Compile(SL.AbstractSyntaxTree ast, ModuleBuilder moduleBuilder, Type[] additionalTypesToUse)
		{
            // The class is named exactly as the AST's class name and is sealed, so a study cannot
            // be subclassed.
            TypeBuilder typeBuilder = moduleBuilder.DefineType(ast.ClassName.Name, TypeAttributes.Public | TypeAttributes.Sealed);

            FunctionFinder functionFinder = new FunctionFinder();

            VariableFinder variableFinder = new VariableFinder();

            EnumFinder enumFinder = new EnumFinder();

            // Add the additional types to use.
            foreach (Type intype in additionalTypesToUse)
            {
                // Extra types add their functions and variables, so a study can call into studies
                // that were compiled earlier.
                functionFinder.Add(intype);
                variableFinder.Add(intype);

                // Enums are collected from the whole module of each extra type, not only from the
                // type itself. For example, another study's "X_enums.*" enums, defined in that
                // study's module, become usable here.
                Type[] allInMod = intype.Module.GetTypes();

                foreach (Type t in allInMod)
                {
                    if (t.IsEnum)
                    {
                        enumFinder.Add(t);
                    }
                }
            }
            // Add the types specified in the using statements.
            foreach (SL.Identifier usingName in ast.UsedClasses)
            {
                // Without an assembly-qualified name, Type.GetType only searches the calling
                // assembly and mscorlib.
                Type usedType = Type.GetType(usingName.Name);
                if (usedType == null)
                    throw new SL.CompileException("Class not found", usingName.SourceLocation);

                // Interfaces are rejected; enums and classes are filed separately below.
                if (usedType.IsInterface)
                    throw new SL.CompileException("Type specified in the using clause is an interface, not a class (or enum)", usingName.SourceLocation);

                // A used enum is only resolvable as a type name. A used class offers its functions
                // and variables instead.
                if (usedType.IsEnum)
                {
                    enumFinder.Add(usedType);
                }
                else
                {
                    functionFinder.Add(usedType);
                    variableFinder.Add(usedType);
                }
            }

            // Register the types defined in this AST.
            for (int i = 0; i < ast.Enums.Count; i++)
            {
                SL.EnumDeclaration enumDec = ast.Enums[i];
                // The name is prefixed with the class name plus "_enums.". For example, class
                // Study with enum Mode becomes Study_enums.Mode, so two studies in one module do
                // not collide. The underlying type is int.
                EnumBuilder enumBuilder = moduleBuilder.DefineEnum(ast.ClassName.Name + "_enums." + enumDec.EnumName.Name, TypeAttributes.Public, typeof(int));
                foreach (SL.EnumValueDeclaration enumValue in enumDec)
                {
                    enumBuilder.DefineLiteral(enumValue.EnumValueName.Name, enumValue.EnumValueValue);
                }
                // Created at once, so that StringToObjectType.Resolve can map the enum's name to a
                // real Type in the function signatures below.
                enumFinder.Add(enumBuilder.CreateType());
            }

            FunctionToMethodBuilder functionToMethodBuilder = new FunctionToMethodBuilder();
			for(int i = 0; i < ast.Functions.Count; i++)
			{
                SL.Function func = ast.Functions[i];

                
                // Resolving here also throws for unknown parameter type names before any method is
                // defined.
                Type[] parameterTypes = GetParameterTypes(func, enumFinder);
                bool isVecFunc = IsVectorFunction(func);
                // A vector function gets a leading ArrayList slot. For example, vector f(double a,
                // int b) is declared as f(ArrayList, double, int), while its finder signature
                // stays (double, int).
                int numInitialParams = isVecFunc ? 1 : 0;
                Type[] staticParameterTypes = new Type[parameterTypes.Length + numInitialParams];
                if (isVecFunc)
                {
                    staticParameterTypes[0] = typeof(ArrayList);
                }
                for (int j = 0; j < parameterTypes.Length; j++)
                {
                    // Translated types go into both arrays, so the finder and the emitted
                    // signature agree on parameter types.
                    parameterTypes[j] = BoundVectorTypeTranslator.Translate(parameterTypes[j]);
                    staticParameterTypes[j + numInitialParams] = parameterTypes[j];
                }

                // check for conflicting function names.
                for (int j = 0; j < i; j++)
                {
                    // Each function is checked only against earlier ones, so each clashing pair is
                    // reported once, at its later member.
                    if (ast.Functions[i].FunctionName.Name == ast.Functions[j].FunctionName.Name)
                    {
                        SL.Function func1 = ast.Functions[i];
                        SL.Function func2 = ast.Functions[j];
                        // Overloads are allowed. A clash needs the same name, the same count and
                        // identical type names at every position. For example, f(int) and
                        // f(double) coexist, but two f(int x) declarations throw. Names are
                        // compared as written, not as resolved types.
                        if (func1.Parameters.Count == func2.Parameters.Count)
                        {
                            bool isSame = true;
                            for (int k = 0; k < func1.Parameters.Count; k++)
                            {
                                if (func1.Parameters[k].ParamType.Name != func2.Parameters[k].ParamType.Name)
                                {
                                    isSame = false;
                                    break;
                                }
                            }
                            if (isSame)
                                throw new SL.CompileException("Function " + func1.FunctionName.Name + " has already been defined.", func1.FunctionName.SourceLocation);
                        }
                    }
                }
                // The return type must resolve now, since the method signature needs it. "vector"
                // has to resolve to a type here too.
                Type retType = StringToObjectType.Resolve(func.ReturnType.Name, enumFinder);
                if (retType == null)
                    throw new SL.CompileException("Unrecognized type: " + func.ReturnType.Name, func.ReturnType.SourceLocation);
                    
                // FamANDAssem (2) and Family (4) combine to 6, which is the access value of
                // Public, so these are public static methods. Only the signature is fixed here;
                // bodies come later.
                MethodBuilder mb = typeBuilder.DefineMethod(func.FunctionName.Name,
                    MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static,
                    CallingConventions.Standard, retType,
                    IsVectorFunction(func) ? staticParameterTypes : parameterTypes);
                // This map lets the later compile steps reach each function's MethodBuilder, so
                // the body goes into the method declared here.
                functionToMethodBuilder[func] = mb;

                // Registered with the language-level parameter types, without the leading
                // ArrayList, so call sites resolve by what the user wrote.
                functionFinder.Add(mb, ast.Functions[i].FunctionName.Name, retType, parameterTypes);
			}

            FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap = new
                FunctionCallOrIndexedAccessDataMap();
            // One type map and one data map are shared by every pass that follows. Each normalizer
            // records types and call/index facts in them, and the optimizer and compilers read
            // them back.
            ExpressionTypeMap typeMap = new ExpressionTypeMap(enumFinder);

            // Every function method was declared above, so normalization can resolve a call to any
            // function regardless of declaration order.
            Normalize(ast.Functions, functionFinder, variableFinder, enumFinder, typeMap, functionCallOrIndexedAccessDataMap);
            Optimize(ast.Functions, typeMap, enumFinder);

            // Collects the nested vector-function classes, which can only be created after the
            // outer class.
            ArrayList vectorInnerTypes = new ArrayList();
            foreach (SL.Function func in ast.Functions)
            {
                // The suffix is the number of vector classes made so far. For example, two vector
                // overloads named ema give ema-0 and ema-1, so nested names stay unique even when
                // function names repeat. Scalar functions do not advance the count.
                TypeBuilder t = Compile(func, functionFinder, variableFinder, enumFinder, typeBuilder,
                    func.FunctionName.Name + "-" + vectorInnerTypes.Count.ToString(),
                    typeMap, functionCallOrIndexedAccessDataMap, functionToMethodBuilder);
                // Only vector functions return a nested type; scalar ones return null.
                if (t != null)
                    vectorInnerTypes.Add(t);
            }


            // Static constructor that initializes every script variable in declaration order.
            ConstructorBuilder staticCtor = typeBuilder.DefineConstructor(
                MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static,
                CallingConventions.Standard, new Type[0] );
            ILGenerator staticCtorBody = staticCtor.GetILGenerator();
            for (int i = 0; i < ast.Variables.Count; ++i)
            {
                VarDec v = ast.Variables[i];
                // Each name is checked against earlier variables only, so the later of two
                // duplicates is the one reported.
                for (int j = 0; j < i; j++)
                {
                    if (ast.Variables[i].VariableName.Name == ast.Variables[j].VariableName.Name)
                        throw new SL.CompileException("Variable " + v.VariableName.Name + " has already been defined.", v.VariableName.SourceLocation);
                }

                Type retType = StringToObjectType.Resolve(v.ReturnType.Name, enumFinder);
                if (retType == null)
                    throw new SL.CompileException("Unrecognized type: " + v.ReturnType.Name, v.ReturnType.SourceLocation);

                // A static, init-only field, so only this static constructor can assign it.
                FieldBuilder fb = typeBuilder.DefineField(v.VariableName.Name, retType,
                    FieldAttributes.FamANDAssem | FieldAttributes.Family | FieldAttributes.Static | FieldAttributes.InitOnly );

                // Registration happens inside this loop, after every function body is already
                // compiled. Each variable is known before its own initializer is normalized, and
                // is therefore visible to every later variable.
                variableFinder.Add(fb, v.VariableName.Name, retType);

                // Each initializer is normalized, optimized and emitted before the next variable
                // is declared. The stores therefore run in source order.
                Normalize(v, functionFinder, variableFinder, enumFinder, typeMap, functionCallOrIndexedAccessDataMap);
                Optimize(v, typeMap, enumFinder);
                Compile(v, functionFinder, variableFinder, enumFinder, staticCtorBody, typeMap, functionCallOrIndexedAccessDataMap,
                    functionToMethodBuilder);
            }
            // Ends the static constructor. With no variables its body is just this Ret.
            staticCtorBody.Emit(OpCodes.Ret);

            // The outer class has to be created before its nested types. Reversing this loop and
            // this line would fail.
            Type ret = typeBuilder.CreateType();
            foreach (TypeBuilder tb in vectorInnerTypes)
            {
                tb.CreateType();
            }

            return ret;
		}

		/// <summary>
		/// Vectorness is decided purely by the declared return type name being "vector".
		/// </summary>
		public static bool IsVectorFunction(SL.Function f)
		{
            return f.ReturnType.Name == "vector";
		}

        /// <summary>
        /// True when any attribute is named History. Duplicates are rejected later in Normalize.
        /// </summary>
        public static bool ContainsHistoryAttribute(SL.Function f)
        {
            bool containsHistory = false;
            foreach (FuncAttribute attrib in f.Attributes)
            {
                if (attrib.AttributeName.Name == "History")
                {
                    containsHistory = true;
                    break;
                }
            }

            return containsHistory;
        }
        
        /// <summary>
        /// Builds the identifier-to-type scope for a function, runs the normalizer over its body
        /// and attributes, and then checks the rules on attributes. Vector function bodies are also
        /// coerced so that they yield a double.
        /// </summary>
        public static void Normalize(Func f, FunctionFinder functionFinder, VariableFinder variableFinder,
            EnumFinder enumFinder, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap)
        {
            bool isVecFunc = IsVectorFunction(f);

            // Add type info for the parameters.
            IdentifierToTypeMap idToTypeMap = EmptyIdentifierToTypeMap.Instance;

            // Inside vector functions, "this" is a BoundVector when History is given and a plain
            // VectorFunction otherwise, and "initial" is a bool. These match the identifiers that
            // the ComputeNext resolver binds in CompileVectorFunction.
            if (isVecFunc)
            {
                if (ContainsHistoryAttribute(f))
                {
                    idToTypeMap = new IdentifierToTypeMapImpl("this", typeof(BoundVector), idToTypeMap);
                }
                else
                {
                    idToTypeMap = new IdentifierToTypeMapImpl("this", typeof(Stud.VectorFunction), idToTypeMap);
                }
                idToTypeMap = new IdentifierToTypeMapImpl("initial", typeof(bool), idToTypeMap);
            }

            foreach (SL.Parameter p in f.Parameters)
            {
                Type paramType = StringToObjectType.Resolve(p.ParamType.Name, enumFinder);
                // In vector functions only parameters declared with bounds become BoundVector, and
                // unbounded ones stay VectorFunction. In scalar functions every vector parameter
                // becomes a BoundVector.
                if (isVecFunc)
                {
                    if (paramType == typeof(Stud.VectorFunction) && p.VectorBounds != null)
                    {
                        paramType = typeof(BoundVector);
                    }
                }
                else
                {
                    if (paramType == typeof(Stud.VectorFunction))
                        paramType = typeof(BoundVector);
                }
                // An unresolved name is null, which matches neither comparison above, so it
                // reaches this throw.
                if (paramType == null)
                    throw new SL.CompileException("Unrecognized type: " + p.ParamType.Name, p.ParamType.SourceLocation);
                // Each parameter wraps the scope built so far, so all parameters and the implicit
                // names sit in one chain.
                idToTypeMap = new IdentifierToTypeMapImpl(p.ParamName.Name, paramType, idToTypeMap);
            }

            ExpressionNormalizer eri = new ExpressionNormalizer(idToTypeMap, functionFinder, variableFinder, enumFinder,
                typeMap, functionCallOrIndexedAccessDataMap, isVecFunc);
            
            // The function expression and attribute values take the returned expressions, as
            // variable initializers do.
            f.Expression = f.Expression.Visit(eri);
            // Attribute values are normalized with the same scope, so History and Settle may refer
            // to parameters.
            foreach (FuncAttribute attrib in f.Attributes)
            {
                attrib.AttributeValue = attrib.AttributeValue.Visit(eri);
            }

            if (isVecFunc)
            {
                // Rewrites a bare vector result v into v bounded to 0 and then indexed at [0].
                // These new nodes are built after the normalizer has run, so their types and
                // access data have to be entered into the maps by hand, or later passes would find
                // no entry for them.
                if (typeMap[f.Expression] == typeof(Stud.VectorFunction))
                {
                    // A bare vector function was returned.  We need to bound it.

                    SL.Expression boundVector = new SL.VectorBounding(f.Expression, new
                        SL.ConstantInteger(0, f.Expression.SourceLocation), f.Expression.SourceLocation);
                    typeMap[boundVector] = typeof(BoundVector);
                    SL.FunctionCallOrIndexedAccess accessFirst = new SL.FunctionCallOrIndexedAccess(boundVector,
                        new SL.Expression[] {new SL.ConstantInteger(0, f.Expression.SourceLocation)}, f.Expression.SourceLocation);
                    f.Expression = accessFirst;
                    typeMap[f.Expression] = typeof(double);
	                
                    FunctionCallOrIndexedAccessData fncoiad = new FunctionCallOrIndexedAccessData();
                    // Marks the [0] as an indexed access, not a function call.
                    fncoiad.IsFunctionCall = false;
                    functionCallOrIndexedAccessDataMap[accessFirst] = fncoiad;
                }
                else if (typeMap[f.Expression] == typeof(BoundVector))
                {
                    // A BoundVector was returned.  We just need to access the first value.
                    SL.FunctionCallOrIndexedAccess accessFirst = new SL.FunctionCallOrIndexedAccess(f.Expression,
                        new SL.Expression[] {new SL.ConstantInteger(0, f.Expression.SourceLocation)}, f.Expression.SourceLocation);
                    // Already bounded, so only the [0] access is added. Its type is entered by
                    // hand for the same reason as above.
                    f.Expression = accessFirst;
                    typeMap[f.Expression] = typeof(double);

                    FunctionCallOrIndexedAccessData fncoiad = new FunctionCallOrIndexedAccessData();
                    fncoiad.IsFunctionCall = false;
                    functionCallOrIndexedAccessDataMap[accessFirst] = fncoiad;
                }
                else if (typeMap[f.Expression] == typeof(int))
                {
                    // An int result is widened to double. Any other type, such as bool, is left as
                    // it is and rejected by CompileVectorFunction.
                    f.Expression = new SL.IntToDouble(f.Expression);
                    typeMap[f.Expression] = typeof(double);
                }
            }

            // Runs after normalization, because the types of attribute values are only in the type
            // map once they have been visited.
            if (isVecFunc)
            {
                bool historyFound = false;
                bool settleFound = false;
                foreach (FuncAttribute attrib in f.Attributes)
                {
                    string attribName = attrib.AttributeName.Name;
                    // Each of History and Settle may appear once and must be typed int. Any other
                    // attribute name throws.
                    if(attribName == "History")
                    {
                        if (historyFound)
                            throw new SL.CompileException("History attribute specified twice.", attrib.AttributeName.SourceLocation);
                        historyFound = true;
                        if (typeMap[attrib.AttributeValue] != typeof(int))
                            throw new SL.CompileException("History must be an integer", attrib.AttributeName.SourceLocation);
                    }
                    else if(attribName == "Settle")
                    {
                        if (settleFound)
                            throw new SL.CompileException("Settle attribute specified twice.", attrib.AttributeName.SourceLocation);
                        settleFound = true;
                        if (typeMap[attrib.AttributeValue] != typeof(int))
                            throw new SL.CompileException("Settle must be an integer", attrib.AttributeName.SourceLocation);
                    }
                    else
                    {
                        throw new SL.CompileException("History and Settle are the only valid attributes", attrib.AttributeName.SourceLocation);
                    }
                }
            }
            else
            {
                // Scalar functions accept no attributes, since only vector classes use History and
                // Settle.
                if (f.Attributes.Count != 0)
                    throw new SL.CompileException("Scalar functions cannot have attributes", f.FunctionName.SourceLocation);
            }
        }

        /// <summary>
        /// Variable initializers are normalized with an empty scope, as non-vector code. They can
        /// only reach finder-registered functions, variables and enums.
        /// </summary>
        public static void Normalize(SL.VariableDeclaration v, FunctionFinder functionFinder, VariableFinder variableFinder, EnumFinder enumFinder,
            ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap)
        {
            IdentifierToTypeMap idToTypeMap = EmptyIdentifierToTypeMap.Instance;
            
            ExpressionNormalizer eri = new ExpressionNormalizer(idToTypeMap, functionFinder, variableFinder, enumFinder,
                typeMap, functionCallOrIndexedAccessDataMap, false);
            
            v.Expression = v.Expression.Visit(eri);
        }

        /// <summary>
        /// Rebuilds the same implicit "this" and "initial" scope as Normalize. Parameters, however,
        /// keep their plainly resolved types, with no BoundVector substitution.
        /// </summary>
        public static void Optimize(Func f, ExpressionTypeMap typeMap, EnumFinder enumFinder)
        {
            // Add type info for the parameters.
            IdentifierToTypeMap idToTypeMap = EmptyIdentifierToTypeMap.Instance;

            if (IsVectorFunction(f))
            {
                if (ContainsHistoryAttribute(f))
                {
                    idToTypeMap = new IdentifierToTypeMapImpl("this", typeof(BoundVector), idToTypeMap);
                }
                else
                {
                    idToTypeMap = new IdentifierToTypeMapImpl("this", typeof(Stud.VectorFunction), idToTypeMap);
                }
                idToTypeMap = new IdentifierToTypeMapImpl("initial", typeof(bool), idToTypeMap);
            }

            // There is no null check here, because Normalize has already rejected unresolved
            // parameter types.
            foreach (SL.Parameter p in f.Parameters)
            {
                Type paramType = StringToObjectType.Resolve(p.ParamType.Name, enumFinder);
                idToTypeMap = new IdentifierToTypeMapImpl(p.ParamName.Name, paramType, idToTypeMap);
            }

            // Passed by ref, so the optimizer's returned expression replaces the body in place. It
            // starts with no bound identifiers.
            Optimize(ref f.Expression, idToTypeMap, EmptyIdentifierToExpressionMap.Instance, typeMap);

            foreach (FuncAttribute attrib in f.Attributes)
            {
                Optimize(ref attrib.AttributeValue, idToTypeMap, EmptyIdentifierToExpressionMap.Instance, typeMap);
            }
        }

        public static void Optimize(SL.VariableDeclaration v, ExpressionTypeMap typeMap, EnumFinder enumFinder)
        {
            Optimize(ref v.Expression, EmptyIdentifierToTypeMap.Instance, EmptyIdentifierToExpressionMap.Instance, typeMap);
        }

        /// <summary>
        /// A new optimizer per expression. The visitor's result is written back through the ref.
        /// </summary>
        private static void Optimize(ref SL.Expression e, IdentifierToTypeMap idToTypeMap, IdentifierToExpressionMap boundIdentifiers, ExpressionTypeMap typeMap)
        {
            ExpressionOptimizer eo = new ExpressionOptimizer(idToTypeMap, boundIdentifiers, typeMap);
            e = e.Visit(eo);
        }

        /// <summary>
        /// Emits one variable's initializer into the static constructor and stores the value into
        /// its field.
        /// </summary>
        public static void Compile(SL.VariableDeclaration v, FunctionFinder functionFinder, VariableFinder variableFinder, EnumFinder enumFinder,
            ILGenerator staticConstructorBody, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap,
            FunctionToMethodBuilder functionToMethodBuilder)
        {
            // The type must match exactly and no widening happens here. For example, a variable
            // declared with one type and an initializer typed int throws unless the declared type
            // resolves to int.
            if (typeMap[v.Expression] != StringToObjectType.Resolve(v.ReturnType.Name, enumFinder))
                throw new SL.CompileException("Variable is declared as " + v.ReturnType.Name + " but the assigned value is " + typeMap[v.Expression], v.VariableName.SourceLocation);

            IdentifierResolver idResolver = EmptyIdentifierResolver.Instance;
            ExpressionCompiler eve = new ExpressionCompiler(staticConstructorBody, idResolver, functionFinder, variableFinder, enumFinder, typeMap, 
                functionCallOrIndexedAccessDataMap, null);

            v.Expression.Visit(eve);

            // The compiled expression leaves its value on the stack, and Stsfld stores it into the
            // field found by name.
            staticConstructorBody.Emit(OpCodes.Stsfld, variableFinder.Find(v.VariableName.Name, v.VariableName.SourceLocation).FieldInfo);
        }

        

        /// <summary>
        /// Dispatches on the return type. Only the vector path yields a nested type, which the
        /// caller must create after the outer class.
        /// </summary>
        public static TypeBuilder Compile(SL.Function f, FunctionFinder functionFinder, VariableFinder variableFinder, EnumFinder enumFinder,
            TypeBuilder typeBuilder, string innerClassName, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap
            functionCallOrIndexedAccessDataMap, FunctionToMethodBuilder functionToMethodBuilder)
        {
            if (IsVectorFunction(f))
            {
                return CompileVectorFunction(f, functionFinder, variableFinder, enumFinder, typeBuilder, innerClassName, typeMap,
                    functionCallOrIndexedAccessDataMap, functionToMethodBuilder);
            }
            else
            {
                CompileScalarFunction(f, functionFinder, variableFinder, enumFinder, typeMap, functionCallOrIndexedAccessDataMap,
                    functionToMethodBuilder);
                return null;
            }
        }

        /// <summary>
        /// Fills in the body of the static method declared in Compile(ast). The expression's type
        /// must equal the declared return type exactly.
        /// </summary>
        public static void CompileScalarFunction(SL.Function f, FunctionFinder functionFinder, VariableFinder variableFinder, EnumFinder enumFinder,
            ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap functionCallOrIndexedAccessDataMap,
            FunctionToMethodBuilder functionToMethodBuilder)
        {
            if (typeMap[f.Expression] != StringToObjectType.Resolve(f.ReturnType.Name, enumFinder))
                throw new SL.CompileException("Function is declared to return " + f.ReturnType.Name + " but actually returns " + typeMap[f.Expression], f.FunctionName.SourceLocation);

            ILGenerator funcConstructorBody = functionToMethodBuilder[f].GetILGenerator();

            IdentifierResolver resolver = EmptyIdentifierResolver.Instance;
            // Static methods have no this, so parameter i is argument i. For example, f(a, b) maps
            // a to 0 and b to 1.
            for (int i = 0; i < f.Parameters.Count; i++)
            {
                resolver = new IdentifierResolverImpl(f.Parameters[i].ParamName.Name, new VariableLocation(new ParameterNumber(i)),
                    resolver, f.Parameters[i].ParamName.SourceLocation);
            }

            ExpressionCompiler c1 = new ExpressionCompiler(funcConstructorBody, resolver, functionFinder, variableFinder, enumFinder,
                typeMap, functionCallOrIndexedAccessDataMap, null);
            f.Expression.Visit(c1);

            // The expression's value is left on the stack and becomes the return value.
            funcConstructorBody.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// Returns the History value expression, or null when the attribute is absent. Normalize
        /// allows at most one.
        /// </summary>
        private static SL.Expression GetHistory(Func f)
        {
            foreach (FuncAttribute attrib in f.Attributes)
            {
                if (attrib.AttributeName.Name == "History")
                {
                    return attrib.AttributeValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Settle value expression, or null when the attribute is absent.
        /// </summary>
        private static SL.Expression GetSettle(Func f)
        {
            foreach (FuncAttribute attrib in f.Attributes)
            {
                if (attrib.AttributeName.Name == "Settle")
                {
                    return attrib.AttributeValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the declared parameter types. Only scalar functions map vector parameters to
        /// BoundVector; vector functions keep them as VectorFunction. Throws on any name that does
        /// not resolve.
        /// </summary>
        public static Type[] GetParameterTypes(Func f, EnumFinder enumFinder)
        {
            Type[] paramTypes = new Type[f.Parameters.Count];
            for (int i = 0; i < f.Parameters.Count; i++)
            {
                SL.Parameter p = f.Parameters[i];
                Type paramType = StringToObjectType.Resolve(p.ParamType.Name, enumFinder);
                if (!IsVectorFunction(f) && paramType == typeof(Stud.VectorFunction))
                    paramType = typeof(BoundVector);
                if (paramType == null)
                    throw new SL.CompileException("Unrecognized type: " + p.ParamType.Name, p.ParamType.SourceLocation);
                paramTypes[i] = paramType;
            }
            return paramTypes;
        }

        /// <summary>
        /// Builds the nested VectorFunction subclass for a vector function: its constructor,
        /// ComputeNext, SetInputRequirements, GetInputFunctionsInternal, ParameterEquals and
        /// StructuralEquals. It also writes the factory body for the static method declared
        /// earlier. Returns the nested type, still uncreated.
        /// </summary>
        public static TypeBuilder CompileVectorFunction(SL.Function f, FunctionFinder functionFinder, VariableFinder variableFinder, EnumFinder enumFinder,
            TypeBuilder typeBuilder, string innerClassName, ExpressionTypeMap typeMap, FunctionCallOrIndexedAccessDataMap
            functionCallOrIndexedAccessDataMap, FunctionToMethodBuilder functionToMethodBuilder)
        {
            // Normalize has already coerced vector results to double where it could, so anything
            // else here is an error.
            if (typeMap[f.Expression] != typeof(double))
                throw new SL.CompileException("Vector functions must return a double but this one actually returns " + typeMap[f.Expression], f.FunctionName.SourceLocation);

            TypeBuilder innerType = typeBuilder.DefineNestedType(innerClassName, TypeAttributes.Public | TypeAttributes.NestedPublic | TypeAttributes.Sealed, typeof(Stud.VectorFunction));

            // parameter types
            Type[] paramTypes = GetParameterTypes(f, enumFinder);

            // parameter types for constructor signature
            Type[] paramTypesConstructor = new Type[1 + paramTypes.Length];
            // The constructor's argument layout is: 0 is this, 1 is the shared ArrayList, and 2
            // onwards are the parameters in order.
            paramTypesConstructor[0] = typeof(ArrayList);

            ArrayList inputFunctions = new ArrayList();

            // One field per parameter holds the value the instance was built with. ComputeNext
            // reads parameters from these fields.
            FieldBuilder[] paramFieldBuilders = new FieldBuilder[f.Parameters.Count];

            // array to return any vector function inputs.
            FieldInfo innerFunctions =
                typeof(Stud.VectorFunction).GetField("InputFunctions", BindingFlags.Instance | BindingFlags.Public);

            for (int i = 0; i < paramTypes.Length; i++)
            {
                paramTypesConstructor[i + 1] = paramTypes[i];
                // Fields use the translated type. Any whose type is a VectorFunction are listed as
                // inputs of this function.
                Type cfType = BoundVectorTypeTranslator.Translate(paramTypes[i]);

                // Instance init-only fields, so they can be assigned only in the constructor
                // below.
                paramFieldBuilders[i] = innerType.DefineField(f.Parameters[i].ParamName.Name, cfType,
                    FieldAttributes.FamANDAssem | FieldAttributes.Family | FieldAttributes.InitOnly);
                if (typeof(Stud.VectorFunction).IsAssignableFrom(cfType))
                    inputFunctions.Add(paramFieldBuilders[i]);
            }

			// Public constructor, called by the static factory with every argument passed straight
			// through.
			ConstructorBuilder ctorBuilder = innerType.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, paramTypesConstructor);
			ILGenerator ctorBody = ctorBuilder.GetILGenerator();

            IdentifierResolver resolver = EmptyIdentifierResolver.Instance;
            // Scope for constructor-time expressions (History, Settle). Parameter i is argument
            // i+2 because argument 1 is the list.
            resolver = new IdentifierResolverImpl("this", new VariableLocation(new ParameterNumber(0)), resolver, f.FunctionName.SourceLocation);

            for (int i = 0; i < f.Parameters.Count; i++)
            {
                resolver = new IdentifierResolverImpl(f.Parameters[i].ParamName.Name, new VariableLocation(new ParameterNumber(i+2)),
                    resolver, f.Parameters[i].ParamName.SourceLocation);
            }

			// Pushes this and the list, then the History and Settle ints (0 when absent), to match
			// the base constructor's (ArrayList, int, int) signature.
			ctorBody.Emit(OpCodes.Ldarg_0);
			ctorBody.Emit(OpCodes.Ldarg_1);

            SL.Expression historyExp = GetHistory(f);
            if (historyExp != null)
            {
                ExpressionCompiler ec = new ExpressionCompiler(ctorBody, resolver, functionFinder, variableFinder, enumFinder,
                    typeMap, functionCallOrIndexedAccessDataMap, null);
                historyExp.Visit(ec);
            }
            else
            {
                ctorBody.Emit(OpCodes.Ldc_I4_0);
            }

            SL.Expression settleExp = GetSettle(f);
            if (settleExp != null)
            {
                ExpressionCompiler ec = new ExpressionCompiler(ctorBody, resolver, functionFinder, variableFinder, enumFinder,
                    typeMap, functionCallOrIndexedAccessDataMap, null);
                settleExp.Visit(ec);
            }
            else
            {
                ctorBody.Emit(OpCodes.Ldc_I4_0);
            }

// The base constructor runs before any field is stored, so History and Settle can only read
// constructor arguments, not fields.
ctorBody.Emit(OpCodes.Call, typeof(Stud.VectorFunction).GetConstructor(new Type[] {typeof(ArrayList), typeof(int)
    , typeof(int)} ));


			// Copies each constructor argument into its field.
			for (int i = 0; i < f.Parameters.Count; i++)
			{
				ctorBody.Emit(OpCodes.Ldarg_0);
                // Case 1 is never reached, because i+2 is at least 2. For example, three
                // parameters load Ldarg_2, Ldarg_3 and then Ldarg_S 4. The byte cast limits the
                // index to 255.
                switch (i + 2)
                {
                    case 1 : ctorBody.Emit(OpCodes.Ldarg_1); break;
                    case 2 : ctorBody.Emit(OpCodes.Ldarg_2); break;
                    case 3 : ctorBody.Emit(OpCodes.Ldarg_3); break;
                    default: ctorBody.Emit(OpCodes.Ldarg_S, (byte)(i+2)); break;
                }
				ctorBody.Emit(OpCodes.Stfld, paramFieldBuilders[i]);
			}


            // Scope for ComputeNext: this is argument 0, initial is argument 1 (ComputeNext's
            // bool), and parameters are read from the fields, since ComputeNext takes no other
            // arguments.
            IdentifierResolver ComputeNextResolver = EmptyIdentifierResolver.Instance;
            ComputeNextResolver = new IdentifierResolverImpl("this", new VariableLocation(new ParameterNumber(0)), ComputeNextResolver, f.FunctionName.SourceLocation);
            ComputeNextResolver = new IdentifierResolverImpl("initial", new VariableLocation(new ParameterNumber(1)), ComputeNextResolver, f.FunctionName.SourceLocation);
            for (int i = 0; i < f.Parameters.Count; i++)
            {
                ComputeNextResolver = new IdentifierResolverImpl(f.Parameters[i].ParamName.Name, new VariableLocation(paramFieldBuilders[i]),
                    ComputeNextResolver, f.Parameters[i].ParamName.SourceLocation);
            }

            // One location table is shared by the extractor, ComputeNext, SetInputRequirements,
            // the bounding compiler and the equality and input scans below, so all of them agree
            // on where each recorded part of the expression lives.
            ExpressionToVariableLocation expLoc = new ExpressionToVariableLocation();

            // The extractor is given the constructor's IL and the nested type. Anything it writes
            // into the constructor lands after the parameter stores and before the InputFunctions
            // assignment below.
            VectorFunctionCallExtractor vectorCallExtractor = new VectorFunctionCallExtractor(innerType, ctorBody, ComputeNextResolver, functionFinder,
                variableFinder, enumFinder, typeMap, functionCallOrIndexedAccessDataMap, expLoc);
            f.Expression.Visit(vectorCallExtractor);

            // Recorded locations that are fields of a VectorFunction type also become inputs.
            // Other kinds of location are ignored.
            foreach (VariableLocation vl in expLoc.Locations)
            {
                if (vl.Value is FieldBuilder)
                {
                    FieldBuilder fb = (FieldBuilder)vl.Value;
                    if (typeof(Stud.VectorFunction).IsAssignableFrom(fb.FieldType))
                    {
                        inputFunctions.Add(fb);
                    }
                }
            }

            // Declared before its body is written, so the constructor can already emit a call to
            // it.
            MethodBuilder getInputFunctionsMethod = innerType.DefineMethod("GetInputFunctionsInternal", MethodAttributes.Public,
                typeof(Stud.VectorFunction[]), new Type[0]);

            // Two copies of this: one is the target of Stfld, and the other is the receiver of the
            // call, so this.InputFunctions = this.GetInputFunctionsInternal().
            ctorBody.Emit(OpCodes.Ldarg_0);
            ctorBody.Emit(OpCodes.Ldarg_0);
            ctorBody.Emit(OpCodes.Call, getInputFunctionsMethod);
            ctorBody.Emit(OpCodes.Stfld, innerFunctions);
            ctorBody.Emit(OpCodes.Ret);

            // OK - compile the expression.

            MethodBuilder computeNextMethod = innerType.DefineMethod("ComputeNext", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Final | MethodAttributes.Virtual,
                typeof(double), new Type[] {typeof(bool)});

            // ComputeNext's value is the compiled body expression; initial reads its bool
            // argument.
            ILGenerator c = computeNextMethod.GetILGenerator();

            ExpressionCompiler ecme = new ExpressionCompiler(c, ComputeNextResolver, functionFinder, variableFinder,
                enumFinder, typeMap, functionCallOrIndexedAccessDataMap, expLoc);
            f.Expression.Visit(ecme);

            c.Emit(OpCodes.Ret);

            MethodBuilder setInputRequirementsMethod = innerType.DefineMethod("SetInputRequirements", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Final | MethodAttributes.Virtual,
                typeof(void), new Type[] {});

            ILGenerator sirIL = setInputRequirementsMethod.GetILGenerator();

            for (int i = 0; i < f.Parameters.Count; i++)
            {
                SL.Parameter funcOfInterest = f.Parameters[i];
                // Only parameters declared with bounds add a history requirement.
                if (funcOfInterest.VectorBounds != null)
                {
                    // Pushes the parameter's field, then the bound value, then this, and calls
                    // RequreHistoryByCaller with them.
                    sirIL.Emit(OpCodes.Ldarg_0);
                    sirIL.Emit(OpCodes.Ldfld, paramFieldBuilders[i]);

                    ExpressionCompiler vmec = new ExpressionCompiler(sirIL, ComputeNextResolver, functionFinder, variableFinder,
                        enumFinder, typeMap, functionCallOrIndexedAccessDataMap, expLoc);
                    funcOfInterest.VectorBounds.Visit(vmec);

                    sirIL.Emit(OpCodes.Ldarg_0);
                    sirIL.Emit(OpCodes.Call, typeof(Stud.VectorFunction).GetMethod("RequreHistoryByCaller"));
                }
            }

            // The bounding compiler appends more IL into SetInputRequirements for bounds that
            // appear inside the body, before the final Ret.
            VectorBoundingCompiler vbc = new VectorBoundingCompiler(sirIL, ComputeNextResolver, functionFinder, variableFinder,
                enumFinder, typeMap, functionCallOrIndexedAccessDataMap, expLoc);
            f.Expression.Visit(vbc);

            sirIL.Emit(OpCodes.Ret);

            // make GetInputFunctionsInternal
            ILGenerator gifIL = getInputFunctionsMethod.GetILGenerator();

            // The list local is the first local, and the loop below fills it.
            LocalBuilder lb = gifIL.DeclareLocal(typeof(ArrayList));

            gifIL.Emit(OpCodes.Newobj, typeof(ArrayList).GetConstructor(new Type[] {}));
            gifIL.Emit(OpCodes.Stloc, lb);

            // Skips null input fields and adds the rest. Add returns an index, which is popped to
            // keep the stack balanced.
            for (int i = 0; i < inputFunctions.Count; i++)
            {
                Label skip = gifIL.DefineLabel();
                gifIL.Emit(OpCodes.Ldarg_0);
                gifIL.Emit(OpCodes.Ldfld, (FieldBuilder)(inputFunctions[i]));
                gifIL.Emit(OpCodes.Ldnull);
                gifIL.Emit(OpCodes.Ceq);
                gifIL.Emit(OpCodes.Brtrue, skip);
                gifIL.Emit(OpCodes.Ldloc, lb);
                gifIL.Emit(OpCodes.Ldarg_0);
                gifIL.Emit(OpCodes.Ldfld, (FieldBuilder)(inputFunctions[i]));
                gifIL.Emit(OpCodes.Callvirt, typeof(ArrayList).GetMethod("Add", new Type[] {typeof(object)}));
                gifIL.Emit(OpCodes.Pop);
                gifIL.MarkLabel(skip);
            }

            // Ldtoken followed by GetTypeFromHandle is typeof(VectorFunction), so ToArray(Type)
            // builds a VectorFunction[] (returned as Array and then cast). With no inputs this
            // yields an empty array.
            gifIL.Emit(OpCodes.Ldloc, lb);
            gifIL.Emit(OpCodes.Ldtoken, typeof(Stud.VectorFunction));
            gifIL.Emit(OpCodes.Call, typeof(Type).GetMethod("GetTypeFromHandle", new Type[] { typeof(RuntimeTypeHandle)}));
            gifIL.Emit(OpCodes.Callvirt, typeof(ArrayList).GetMethod("ToArray", new Type[] {typeof(Type)}));
            gifIL.Emit(OpCodes.Castclass, typeof(Stud.VectorFunction[]));


            gifIL.Emit(OpCodes.Ret);

            // Make ParameterEquals
            MethodBuilder ParameterEquals = innerType.DefineMethod("ParameterEquals", MethodAttributes.Public, typeof(bool), paramTypes);
            // Compares each field with the matching argument. Any mismatch returns false, and a
            // function without parameters always returns true.
            ILGenerator ptlIL = ParameterEquals.GetILGenerator();

            Label returnFalse = ptlIL.DefineLabel();
            for (int i = 0; i < paramFieldBuilders.Length; i++)
            {
                FieldBuilder fieldInQuestion = paramFieldBuilders[i];
                ptlIL.Emit(OpCodes.Ldarg_0);
                ptlIL.Emit(OpCodes.Ldfld, fieldInQuestion);
                // Arguments start at 1 because argument 0 is this. For example, a fourth parameter
                // uses Ldarg_S 4.
                switch (i+1)
                {
                    case 1 : ptlIL.Emit(OpCodes.Ldarg_1); break;
                    case 2 : ptlIL.Emit(OpCodes.Ldarg_2); break;
                    case 3 : ptlIL.Emit(OpCodes.Ldarg_3); break;
                    default: ptlIL.Emit(OpCodes.Ldarg_S, (byte)(i+1)); break;
                }
                // Ceq compares numbers by value and objects by reference, so two equal but
                // distinct objects count as different.
                ptlIL.Emit(OpCodes.Ceq);
                ptlIL.Emit(OpCodes.Brfalse, returnFalse);
            }
            ptlIL.Emit(OpCodes.Ldc_I4_1);
            ptlIL.Emit(OpCodes.Ret);
            ptlIL.MarkLabel(returnFalse);
            ptlIL.Emit(OpCodes.Ldc_I4_0);
            ptlIL.Emit(OpCodes.Ret);

            // Make StructuralEquals
            MethodBuilder sbl = innerType.DefineMethod("StructuralEquals", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Virtual | MethodAttributes.Final, typeof(bool),
                new Type[] {typeof(object)});

            // True only when the other object is the same nested type and every parameter field
            // and every recorded field location match under Ceq.
            ILGenerator seIL = sbl.GetILGenerator();

            // This is the first and only local, which is why Stloc_0 and Ldloc_0 address it.
            LocalBuilder innerTypeLocal = seIL.DeclareLocal(innerType);
            returnFalse = seIL.DefineLabel();
            // Isinst yields null for any other type, including null, and that branches to false.
            seIL.Emit(OpCodes.Ldarg_1);
            seIL.Emit(OpCodes.Isinst, innerType);
            seIL.Emit(OpCodes.Stloc_0);
            seIL.Emit(OpCodes.Ldloc_0);
            seIL.Emit(OpCodes.Brfalse, returnFalse);

            foreach (FieldBuilder fb in paramFieldBuilders)
            {
                seIL.Emit(OpCodes.Ldarg_0);
                seIL.Emit(OpCodes.Ldfld, fb);
                seIL.Emit(OpCodes.Ldloc_0);
                seIL.Emit(OpCodes.Ldfld, fb);
                seIL.Emit(OpCodes.Ceq);
                seIL.Emit(OpCodes.Brfalse, returnFalse);
            }

            // Recorded field locations are compared as well, not only the parameter fields.
            foreach (VariableLocation vl in expLoc.Locations)
            {
                if (vl.Value is FieldBuilder)
                {
                    FieldBuilder fb = (FieldBuilder) vl.Value;

                    seIL.Emit(OpCodes.Ldarg_0);
                    seIL.Emit(OpCodes.Ldfld, fb);
                    seIL.Emit(OpCodes.Ldloc_0);
                    seIL.Emit(OpCodes.Ldfld, fb);
                    seIL.Emit(OpCodes.Ceq);
                    seIL.Emit(OpCodes.Brfalse, returnFalse);
                }
            }

            seIL.Emit(OpCodes.Ldc_I4_1);
            seIL.Emit(OpCodes.Ret);

            seIL.MarkLabel(returnFalse);
            seIL.Emit(OpCodes.Ldc_I4_0);
            seIL.Emit(OpCodes.Ret);

            // Now, add the static method that we can call to create a new one.

            ILGenerator funcConstructorBody = functionToMethodBuilder[f].GetILGenerator();

            // Factory body for the static method: args are (ArrayList list, params...). Locals
            // must be declared in this order, since Stloc_0 and Stloc_1 address the counter and
            // the candidate by index.
            LocalBuilder counterLocal = funcConstructorBody.DeclareLocal(typeof(int));
            LocalBuilder foo = funcConstructorBody.DeclareLocal(innerType);
            Label forLoop = funcConstructorBody.DefineLabel();
            Label forLoopStart = funcConstructorBody.DefineLabel();
            Label forLoopIncrement = funcConstructorBody.DefineLabel();

            // Jumps straight to the condition, so an empty list runs no iteration.
            funcConstructorBody.Emit(OpCodes.Ldc_I4_0);
            funcConstructorBody.Emit(OpCodes.Stloc_0);
            funcConstructorBody.Emit(OpCodes.Br_S, forLoop);

            funcConstructorBody.MarkLabel(forLoopStart);

            // Reads list[i] and casts it with Isinst. Items of another type become null and are
            // skipped.
            funcConstructorBody.Emit(OpCodes.Ldarg_0);
            funcConstructorBody.Emit(OpCodes.Ldloc_0);
            funcConstructorBody.Emit(OpCodes.Callvirt, typeof(ArrayList).GetMethod("get_Item", new Type[] { typeof(int)}));
            funcConstructorBody.Emit(OpCodes.Isinst, innerType);
            funcConstructorBody.Emit(OpCodes.Stloc_1);
            funcConstructorBody.Emit(OpCodes.Ldloc_1);
            funcConstructorBody.Emit(OpCodes.Brfalse, forLoopIncrement);

            // The candidate is the receiver, followed by the factory's parameters.
            funcConstructorBody.Emit(OpCodes.Ldloc_1);
            // Parameter j is argument j+1, because argument 0 is the list. For example, j = 3
            // loads Ldarg_S 4.
            for (int j = 0; j < f.Parameters.Count; j++)
            {
                switch (j)
                {
                    case 0: funcConstructorBody.Emit(OpCodes.Ldarg_1); break;
                    case 1: funcConstructorBody.Emit(OpCodes.Ldarg_2); break;
                    case 2: funcConstructorBody.Emit(OpCodes.Ldarg_3); break;
                    default: funcConstructorBody.Emit(OpCodes.Ldarg_S, (byte)(j + 1)); break;
                }
            }
            // Each item only has to match the parameters, so the first instance built with equal
            // arguments is reused.
            funcConstructorBody.Emit(OpCodes.Callvirt, 
                ParameterEquals );
            funcConstructorBody.Emit(OpCodes.Brfalse, forLoopIncrement);

            // A match returns the existing instance instead of building a new one.
            funcConstructorBody.Emit(OpCodes.Ldloc_1);
            funcConstructorBody.Emit(OpCodes.Ret);

            // Increment the counter, then fall through to the loop condition.
            funcConstructorBody.MarkLabel(forLoopIncrement);
            funcConstructorBody.Emit(OpCodes.Ldloc_0);
            funcConstructorBody.Emit(OpCodes.Ldc_I4_1);
            funcConstructorBody.Emit(OpCodes.Add);
            funcConstructorBody.Emit(OpCodes.Stloc_0);

            // Loop while counter < list.Count. The count is read again on every pass.
            funcConstructorBody.MarkLabel(forLoop);
            funcConstructorBody.Emit(OpCodes.Ldloc_0);
            funcConstructorBody.Emit(OpCodes.Ldarg_0);
            funcConstructorBody.Emit(OpCodes.Callvirt, typeof(ArrayList).GetMethod("get_Count", new Type[] {}));
            funcConstructorBody.Emit(OpCodes.Blt_S, forLoopStart);

            // Forwards every argument, list included, in order. For example, two parameters load
            // Ldarg_0, Ldarg_1 and Ldarg_2 to match the constructor.
            for (int j = 0; j < paramTypes.Length + 1; j++)
            {
                switch (j)
                {
                    case 0: funcConstructorBody.Emit(OpCodes.Ldarg_0); break;
                    case 1: funcConstructorBody.Emit(OpCodes.Ldarg_1); break;
                    case 2: funcConstructorBody.Emit(OpCodes.Ldarg_2); break;
                    case 3: funcConstructorBody.Emit(OpCodes.Ldarg_3); break;
                    default: funcConstructorBody.Emit(OpCodes.Ldarg_S, (byte)j); break;
                }
            }

            // With no match, a new instance is built. The list reaches the VectorFunction base
            // constructor through argument 1.
            funcConstructorBody.Emit(OpCodes.Newobj, ctorBuilder);
            funcConstructorBody.Emit(OpCodes.Ret);

            return innerType;
        }
	}
}
