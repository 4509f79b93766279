/*
 * Provides the lookup tables a compiler consults while emitting code. Scopes are singly linked
 * lists: each ...Impl node holds one name and passes every other name on to its next link. The
 * Empty... singletons end a chain by answering with null, or with a location whose Value is null.
 * FunctionFinder, VariableFinder and EnumFinder search lists filled by reflection and throw
 * CompileException when nothing matches or the match is ambiguous. Hashtable-backed maps attach
 * types, call data, variable locations and method builders to syntax nodes. DynamicTypeIdentifier
 * carries a type by name so that it can be found again in the current application domain.
 */
using System;
using CommonUtility;
using System.Reflection.Emit;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
    /// <summary>
    /// Value holds exactly one of a ParameterNumber, a LocalBuilder or a FieldBuilder, depending on
    /// which constructor ran. The default struct leaves Value null, and the resolvers and
    /// ExpressionToVariableLocation use that to mean "not found".
    /// </summary>
    public struct VariableLocation
    {
        public object Value;
        public VariableLocation (ParameterNumber n)
        {
            Param.NotNull (n);
            Value = n;
        }//VariableLocation

        public VariableLocation (LocalBuilder lb)
        {
            Param.NotNull (lb);
            Value = lb;
        }//VariableLocation

        public VariableLocation (FieldBuilder fb)
        {
            Param.NotNull (fb);
            Value = fb;
        }//VariableLocation
    }//struct

    /// <summary>
    /// Ends a resolver chain: every name resolves to the default location with a null Value, so
    /// lookups and the redefinition check stop here.
    /// </summary>
    public class EmptyIdentifierResolver : IdentifierResolver
    {
        public static readonly EmptyIdentifierResolver Instance = new EmptyIdentifierResolver ();
        public VariableLocation Resolve (string name)
        {
            return new VariableLocation ();
        }//Resolve
    }//class

    /// <summary>
    /// One link of a scope chain, holding a single name. Lookups check the newest link first and
    /// then walk back through older links.
    /// </summary>
    public class IdentifierResolverImpl : IdentifierResolver
    {
        private string myName;
        private VariableLocation myIdentifier;
        private IdentifierResolver myNext;

        public IdentifierResolverImpl (string name, VariableLocation id, IdentifierResolver next, SourceLocation loc)
        {
            Param.NotNull (name, id, next, loc);
            // Asks the whole existing chain, not just this link, so no name can be declared twice
            // and no name can shadow an outer one. For example, adding "x" to a chain that already
            // resolves "x" throws "Variable x already defined."
            if (next.Resolve (name).Value != null)
            {
                throw new CompileException ("Variable " + name + " already defined.", loc);
            }

            myName = name;
            myIdentifier = id;
            myNext = next;
        }//IdentifierResolverImpl

        public VariableLocation Resolve (string name)
        {
            Param.NotNull (name);
            // String == compares values ordinally and is case-sensitive, so "X" and "x" are
            // different variables.
            if (name == myName)
            {
                return myIdentifier;
            }
            else
            {
                // Recursion depth equals the number of links behind this one.
                return myNext.Resolve (name);
            }
        }//Resolve
    }//class

    /// <summary>
    /// A null type means the identifier is unknown to the whole chain.
    /// </summary>
    public class EmptyIdentifierToTypeMap : IdentifierToTypeMap
    {
        public static readonly EmptyIdentifierToTypeMap Instance = new EmptyIdentifierToTypeMap ();
        public System.Type TypeOf (string identifier)
        {
            return null;
        }//TypeOf
    }//class

    public class EmptyIdentifierToExpressionMap : IdentifierToExpressionMap
    {
        public static readonly EmptyIdentifierToExpressionMap Instance = new EmptyIdentifierToExpressionMap ();
        public Expression Resolve (string identifier)
        {
            return null;
        }//Resolve
    }//class

    /// <summary>
    /// Unlike IdentifierResolverImpl, this does no duplicate check: a newer link for the same
    /// identifier hides the older one, because Resolve reaches it first.
    /// </summary>
    public class IdentifierToExpressionMapImpl : IdentifierToExpressionMap
    {
        private string myIdentifier;
        private StudyLanguage.Expression myExpression;
        private IdentifierToExpressionMap myNext;

        public IdentifierToExpressionMapImpl (string identifier, Expression expression, IdentifierToExpressionMap next)
        {
            myIdentifier = identifier;
            myExpression = expression;
            myNext = next;
        }//IdentifierToExpressionMapImpl

        public Expression Resolve (string identifier)
        {
            if (identifier == myIdentifier) {
                return myExpression;
            }
            return myNext.Resolve (identifier);
        }//Resolve
    }//class

    /// <summary>
    /// Same chaining as the expression map: the first link whose identifier matches wins, so newer
    /// entries hide older ones.
    /// </summary>
    public class IdentifierToTypeMapImpl : IdentifierToTypeMap
    {
        private string myIdentifier;
        private System.Type myObjectType;
        private IdentifierToTypeMap myNext;

        public IdentifierToTypeMapImpl (string identifier, System.Type objectType, IdentifierToTypeMap next)
        {
            myIdentifier = identifier;
            myObjectType = objectType;
            myNext = next;
        }//IdentifierToTypeMapImpl

        public System.Type TypeOf (string identifier)
        {
            if (identifier == myIdentifier)
            {
                return myObjectType;
            }
            return myNext.TypeOf (identifier);
        }//TypeOf
    }//class

    /// <summary>
    /// Finds methods by name.
    /// </summary>
    public class FunctionFinder
    {
        /// <summary>
        /// Holds MethodDescriptor entries, which Find scans linearly.
        /// </summary>
        private System.Collections.ArrayList myMethods = new System.Collections.ArrayList ();

        /// <summary>
        /// Optionally call this function to enter functions defined in t into 
        /// the searchable list.
        /// </summary>
        public void Add (System.Type t)
        {
            // Without FlattenHierarchy these flags return the public static methods of t but not
            // inherited statics.
            System.Reflection.MethodInfo[] mis = t.GetMethods (System.Reflection.BindingFlags.Static | 
                System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.MethodInfo mi in mis)
            {
                // Requires the calling convention to be exactly Standard, which excludes methods
                // with VarArgs.
                if (mi.CallingConvention == System.Reflection.CallingConventions.Standard)
                {
                    System.Reflection.ParameterInfo[] parameters = mi.GetParameters ();
                    System.Type[] paramTypes = new System.Type[parameters.Length];
                    bool hasOutParameter = false;
                    for (int i = 0; i < parameters.Length; ++i)
                    {
                        // A method with any out parameter is dropped entirely. The early break
                        // leaves paramTypes partly filled, but that array is then discarded. Ref
                        // parameters are not IsOut, so they are kept with their by-ref types.
                        if (parameters[i].IsOut)
                        {
                            hasOutParameter = true;
                            break;
                        }
                        paramTypes[i] = parameters[i].ParameterType;
                    }
                    if (!hasOutParameter)
                    {
                        // This goes straight into the list rather than through the four-argument
                        // Add, so no ArrayList slot is prepended for methods that return
                        // VectorFunction.
                        myMethods.Add (new MethodDescriptor (mi, mi.Name, mi.ReturnType, paramTypes));
                    }
                }//if
            }//foreach
        }//Add

        /// <summary>
        /// The stored name can differ from method.Name, and Find matches on the stored name.
        /// </summary>
        public void Add (System.Reflection.MethodInfo method, string name, System.Type returnType, System.Type[] parameterTypes) {
            // Methods returning VectorFunction get a leading ArrayList slot, so their signature
            // lines up with the vectorParams that Find builds. For example, {int} is stored as
            // {ArrayList, int}.
            if (returnType == typeof (Studies.VectorFunction)) {
                System.Type[] paramTypes = new System.Type[parameterTypes.Length + 1];
                paramTypes[0] = typeof (System.Collections.ArrayList);
                for (int i = 0; i < parameterTypes.Length; ++i) {
                    paramTypes[i + 1] = parameterTypes[i];
                }
                myMethods.Add (new MethodDescriptor (method, name, returnType, paramTypes));
            }
            else {
                myMethods.Add (new MethodDescriptor (method, name, returnType, parameterTypes));
            }
        }//Add

        /// <summary>
        /// A candidate must have the same name and length, and each argument must be identical, an
        /// int passed to a double (an almost match), or a BoundVector passed to a VectorFunction
        /// (treated as exact). One exact match wins over any number of almost matches. Two exact
        /// matches throw. Without an exact match, exactly one almost match is returned.
        /// </summary>
        public MethodDescriptor Find (string methodName, System.Type[] parameters, SourceLocation loc)
        {
            MethodDescriptor match = null;
            MethodDescriptor almostMatch = null;
            int            almostCount = 0;

            // Built once per call: the caller's argument types with ArrayList prepended, used only
            // for candidates that return VectorFunction.
            System.Type[] vectorParams = new System.Type[parameters.Length + 1];
            vectorParams[0] = typeof (System.Collections.ArrayList);
            for (int i = 0; i < parameters.Length; ++i) {
                vectorParams[i + 1] = parameters[i];
            }

            foreach (MethodDescriptor md in myMethods)
            {
                if (md.Name == methodName)
                {
                    System.Type[] signature = md.ParameterTypes;
                    System.Type[] theParams = (md.ReturnType == typeof (Studies.VectorFunction) ? vectorParams : parameters);
                    if (theParams.Length == signature.Length)
                    {
                        bool isAlmostMatch = false;
                        bool isMatch = true;

                        for (int i = 0; i < theParams.Length; ++i)
                        {
                            // When types differ, there are two ways a mismatch is still accepted.
                            // An int argument for a double parameter marks an almost match, and a
                            // BoundVector argument for a VectorFunction parameter passes silently.
                            // Any other difference rejects the candidate.
                            if (signature[i] != theParams[i])
                            {
                                if (signature[i] == typeof (double) &&
                                    theParams[i] == typeof (int))
                                {
                                    isAlmostMatch = true;
                                }
                                else if (signature[i] == typeof (Studies.VectorFunction) &&
                                         theParams[i] == typeof (BoundVector))
                                {
                                    //Okay, no need to do anything now.
                                }
                                else
                                {
                                    isMatch = false;
                                    break;
                                }
                            }
                        }//for

                        if (isMatch)
                        {
                            if (isAlmostMatch)
                            {
                                // Counts every almost match but remembers only the last one found;
                                // the count decides below whether that one may be returned.
                                ++almostCount;
                                almostMatch = md;
                            }
                            else
                            {
                                // A second exact match throws immediately, naming both declaring
                                // types. Two matches from the same type print that type twice.
                                if (match != null)
                                {
                                    throw new CompileException (
                                        "Don't know whether to call " + methodName + " from " +
                                        match.MethodInfo.DeclaringType.ToString () + " or from " + md.MethodInfo.DeclaringType.ToString (),
                                        loc);
                                }
                                match = md;
                            }
                        }
                    }
                }//if
            }//foreach

            // Example: with f(double,double) and f(double,int) registered, a call with
            // (double,int) returns the second, an exact match. A call with (int,int) makes both
            // almost matches, so the count is 2 and it throws "More than one matching function
            // found."
            if (match != null)
            {
                return match;
            }
            if (almostMatch != null)
            {
                if (almostCount == 1)
                {
                    return almostMatch;
                }
                else
                {
                    throw new CompileException ("More than one matching function found.", loc);
                }
            }
            throw new CompileException ("No matching function found", loc);
        }//Find
    }//class

    public class VariableFinder
    {
        /// <summary>
        /// Holds FieldDescriptor entries, scanned linearly by Find.
        /// </summary>
        private System.Collections.ArrayList myFields = new System.Collections.ArrayList ();

        /// <summary>
        /// Optionally call this function to enter variables defined in t into 
        /// the searchable list.
        /// </summary>
        public void Add (System.Type t)
        {
            // Public static fields of t, which include const fields.
            System.Reflection.FieldInfo[] fis = t.GetFields (System.Reflection.BindingFlags.Static |
            System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.FieldInfo fi in fis)
            {
                Add (fi, fi.Name, fi.FieldType);
            }
        }//Add

        public void Add (System.Reflection.FieldInfo field, string name, System.Type fieldType)
        {
            myFields.Add (new FieldDescriptor (field, name, fieldType));
        }//Add

        public FieldDescriptor Find (string fieldName, SourceLocation loc)
        {
            FieldDescriptor match = null;
            // Scans the whole list, so a name added twice throws even if both entries describe the
            // same field.
            foreach (FieldDescriptor fd in myFields)
            {
                if (fd.Name == fieldName)
                {
                    if (match == null)
                    {
                        match = fd;
                    }
                    else
                    {
                        throw new CompileException ("More than one matching variable found for identifier " + fieldName, loc);
                    }
                }
            }//foreach

            if (match != null)
            {
                return match;
            }
            else
            {
                throw new CompileException ("No matching variables found for identifier " + fieldName, loc);
            }
        }//Find
    }//class

    /// <summary>
    /// Add does not check that t is an enum. Find compares Type.Name, the simple name without
    /// namespace, so two types with the same name from different namespaces make every lookup of
    /// that name throw.
    /// </summary>
    public class EnumFinder
    {
        private System.Collections.ArrayList myEnums = new System.Collections.ArrayList ();

        /// <summary>
        /// Optionally call this function to enter the enum t into 
        /// the searchable list.
        /// </summary>
        public void Add (System.Type t)
        {
            myEnums.Add (t);
        }//Add

        public System.Type Find (string enumName, SourceLocation loc)
        {
            System.Type match = null;
            foreach (System.Type t in myEnums)
            {
                if (t.Name == enumName)
                {
                    if (match == null)
                    {
                        match = t;
                    }
                    else
                    {
                        throw new CompileException ("More than one matching enum found.", loc);
                    }
                }
            }//foreach

            if (match != null)
            {
                return match;
            }
            else
            {
                throw new CompileException ("No matching enum found", loc);
            }
        }//Find
    }//class

    public class FieldDescriptor
    {
        /// <summary>
        /// Name is what lookups compare, and it may differ from FieldInfo.Name when entered through
        /// the three-argument VariableFinder.Add.
        /// </summary>
        public readonly System.Reflection.FieldInfo FieldInfo;
        public readonly string Name;
        public readonly System.Type FieldType;

        public FieldDescriptor (System.Reflection.FieldInfo fi, string name, System.Type type)
        {
            FieldInfo = fi;
            Name = name;
            FieldType = type;
        }//FieldDescriptor
    }//class

    public class MethodDescriptor
    {
        /// <summary>
        /// ParameterTypes is the array passed in, kept by reference, possibly with an ArrayList
        /// slot prepended by FunctionFinder.Add.
        /// </summary>
        public readonly System.Reflection.MethodInfo MethodInfo;
        public readonly string         Name;
        public readonly System.Type    ReturnType;
        public readonly System.Type[]  ParameterTypes;

        public MethodDescriptor (System.Reflection.MethodInfo mi,
                                 string name,
                                 System.Type returnType,
                                 System.Type[] parameterTypes) {
            MethodInfo = mi;
            Name = name;
            ReturnType = returnType;
            ParameterTypes = parameterTypes;
        }//MethodDescriptor
    }//class

    public class FunctionCallOrIndexedAccessData
    {
        /// <summary>
        /// Stored per FunctionCallOrIndexedAccess node through FunctionCallOrIndexedAccessDataMap.
        /// </summary>
        public System.Reflection.MethodInfo MethodInfo;
        public bool IsFunctionCall;
    }//class

    public class StringToObjectType
    {
        /// <summary>
        /// Keywords are case-sensitive. Any other string is looked up as an enum name, so an
        /// unknown name such as "Int" throws CompileException with a DummySourceLocation.
        /// </summary>
        public static System.Type Resolve (string ty, EnumFinder enumFinder)
        {
            if (ty == "int")
            {
                return typeof (int);
            }
            if (ty == "long")
            {
                return typeof (long);
            }
            if (ty == "double")
            {
                return typeof (double);
            }
            if (ty == "bool")
            {
                return typeof (bool);
            }
            if (ty == "vector")
            {
                return typeof (Studies.VectorFunction);
            }
            return enumFinder.Find (ty, new DummySourceLocation ());
        }//Resolve
    }//class

    public class ExpressionTypeMap
    {
        /// <summary>
        /// Keyed by Expression node through the node's Equals and GetHashCode; explicit entries
        /// take priority over the built-in rules in the getter.
        /// </summary>
        private System.Collections.Hashtable myMap = new System.Collections.Hashtable ();
        private EnumFinder myEnumFinder;

        public ExpressionTypeMap (EnumFinder enumFinder) {
            myEnumFinder = enumFinder;
        }//ExpressionTypeMap

        public System.Type this [StudyLanguage.Expression key]
        {
            get {
                // A missing key reads back as null from Hashtable, so the getter then falls back
                // to a rule for the node's kind. Anything without a rule gives null.
                System.Type ret = (System.Type) myMap[key];
                if (ret != null)
                {
                    return ret;
                }
                else if (key is ConstantBool)
                {
                    return typeof (bool);
                }
                else if (key is ConstantInteger)
                {
                    return typeof (int);
                }
                else if (key is ConstantDouble)
                {
                    return typeof (double);
                }
                else if (key is IntToDouble)
                {
                    // IntToDouble nodes created by AutomaticTypePromotionSupport are never stored,
                    // so this rule is what gives them their double type.
                    return typeof (double);
                }
                else if (key is LogicExpression)
                {
                    return typeof (bool);
                }
                else if (key is ConstantEnum)
                {
                    // The enum type is looked up again on every read, and an unknown enum name
                    // throws CompileException.
                    ConstantEnum ce = (ConstantEnum)key;
                    return myEnumFinder.Find (ce.EnumName, new DummySourceLocation ());
                }
                return null;
            }//get

            set {
                // Values are checked against null here because the getter treats a null value as a
                // missing entry.
                Param.NotNull (key, value);
                myMap[key] = value;
            }//set
        }//this
    }//class

    /// <summary>
    /// A node that was never set reads back as null, since a missing Hashtable key yields null and
    /// casting null succeeds.
    /// </summary>
    public class FunctionCallOrIndexedAccessDataMap
    {
        private System.Collections.Hashtable myMap = new System.Collections.Hashtable ();

        public FunctionCallOrIndexedAccessData this [StudyLanguage.FunctionCallOrIndexedAccess key]
        {
            get {
                //This cast will be wrong only if we have a serious bug or 
                //programming error.
                return (FunctionCallOrIndexedAccessData) myMap[key];
            }//get

            set {
                Param.NotNull (key, value);
                myMap[key] = value;
            }//set
        }//this
    }//class
    /// <summary>
    /// Maps BoundVector to VectorFunction and leaves every other type unchanged, matching how
    /// FunctionFinder.Find accepts a BoundVector argument for a VectorFunction parameter.
    /// </summary>
    public class BoundVectorTypeTranslator
    {
        public static System.Type Translate (System.Type t)
        {
            if (t == typeof (BoundVector))
            {
                return typeof (Studies.VectorFunction);
            }
            return t;
        }//Translate
    }//class

    public class ExpressionToVariableLocation
    {
        private System.Collections.Hashtable myMap = new System.Collections.Hashtable ();

        public VariableLocation this [StudyLanguage.Expression key]
        {
            get {
                // Hashtable stores the struct boxed, so a missing key returns null and becomes the
                // default location with a null Value, the same "not found" signal the resolvers
                // give.
                object v = myMap[key];
                if (v == null)
                {
                    return new VariableLocation ();
                }
                return (VariableLocation)v;
            }//get

            set {
                Param.NotNull (key, value);
                myMap[key] = value;
            }//set
        }//Item

        public System.Collections.ICollection Locations
        {
            get {
                // Returns Hashtable's Values collection of boxed VariableLocation values, in no
                // defined order.
                return myMap.Values;
            }
        }//Locations

    }//class

    public class FunctionToMethodBuilder
    {
        private System.Collections.Hashtable myMap = new System.Collections.Hashtable ();

        /// <summary>
        /// An unknown Function reads back as null.
        /// </summary>
        public System.Reflection.Emit.MethodBuilder this [StudyLanguage.Function key]
        {
            get {
                //This cast will be wrong only if we have a serious bug or 
                //programming error.
                return (System.Reflection.Emit.MethodBuilder)myMap[key];
            }//get

            set {
                Param.NotNull (key, value);
                myMap[key] = value;
            }//set
        }//this
    }//class

    public class AutomaticTypePromotionSupport
    {
        /// <summary>
        /// When one side is int and the other double, the int side is wrapped in IntToDouble and
        /// replaced through its ref argument. The two types must then be equal, or errorMsg is
        /// thrown. Example: int and double turns e1 into IntToDouble(e1), whose type is double, and
        /// the check passes. Int and bool are not promoted and throw. Two expressions of unknown
        /// type (both null) pass.
        /// </summary>
        public static void CheckAndPromoteTypes (
            ref Expression e1,
            ref Expression e2,
            ExpressionTypeMap typeMap,
            string errorMsg,
            SourceLocation loc)
        {
            System.Type t1 = typeMap[e1];
            System.Type t2 = typeMap[e2];

            if (t1 == typeof (int)
                && t2 == typeof (double))
            {
                e1 = new IntToDouble (e1);
            }
            else if (t1 == typeof (double)
                && t2 == typeof (int)) {
                e2 = new IntToDouble (e2);
            }
            // Reads the map again because e1 or e2 may now be a new IntToDouble node.
            if (typeMap[e1] != typeMap[e2])
            {
                throw new CompileException (errorMsg, loc);
            }
        }//CheckAndPromoteTypes
    }//class

    /// <summary>
    /// Keeps only strings, so it can be serialized and turned back into a Type in whichever domain
    /// calls ExtractType.
    /// </summary>
    [System.Serializable]
    public class DynamicTypeIdentifier 
    {
        private readonly string AssemblyName;
        private readonly string AssemblyCodeBase;
        private readonly string TypeName;

        public DynamicTypeIdentifier (System.Type t)
        {
            AssemblyName = t.Assembly.FullName;
            // Emitted assemblies have no file on disk, so no code base is recorded for them. The
            // second test catches emitted assemblies whose runtime type is InternalAssemblyBuilder
            // rather than AssemblyBuilder.
            if (!(t.Assembly is System.Reflection.Emit.AssemblyBuilder) &&
                t.Assembly.GetType().FullName != "System.Reflection.Emit.InternalAssemblyBuilder") {
                AssemblyCodeBase = t.Assembly.CodeBase;
            }
            TypeName = t.FullName;
        }//DynamicTypeIdentifier

        public System.Type ExtractType ()
        {
            // Assemblies already loaded in the current domain are searched first, by full name.
            // GetType with throwOnError true throws if that assembly lacks the type.
            System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies ();
            foreach (System.Reflection.Assembly a in assemblies)
            {
                if (a.FullName == AssemblyName)
                {
                    return a.GetType (TypeName, true);
                }
            }

            //If we get this far, the assembly is not loaded.
            System.Reflection.Assembly justLoaded = System.Reflection.Assembly.LoadFrom (AssemblyCodeBase);
            // This is reached only when the assembly is not loaded. An emitted assembly recorded
            // no code base, so it must already be loaded for the lookup to succeed.
            return justLoaded.GetType (TypeName, true);
        }//ExtractType
    }//class

    /// <summary>
    /// Derives from MarshalByRefObject, so other application domains use it through a proxy rather
    /// than a copy.
    /// </summary>
    public class DynamicTypeIdentifierContainer : System.MarshalByRefObject
    {
        private DynamicTypeIdentifier myId;

        /// <summary>
        /// The parameterless constructor leaves the identifier null until the property is set.
        /// </summary>
        public DynamicTypeIdentifierContainer () {}

        public DynamicTypeIdentifierContainer (DynamicTypeIdentifier id)
        {
            myId = id;
        }//DynamicTypeIdentifierContainer

        /// <summary>
        /// Returning null gives an unlimited lease, so a remote proxy to this object does not
        /// expire.
        /// </summary>
        public override object InitializeLifetimeService ()
        {
            return null;
        }//InitializeLifetimeService

        public DynamicTypeIdentifier DynamicTypeIdentifier
        {
            get {
                return myId;
            }//get

            set {
                myId = value;
            }//set
        }//DynamicTypeIdentifier
    }//class
}//namespace
