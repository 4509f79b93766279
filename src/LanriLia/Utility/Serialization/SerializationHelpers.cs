using CommonUtility;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

/**
 * This package is a simple utility package that wraps some of the
 * common services for the serialization API.
 */
namespace LanriLia.Utility.Serialization
{
    /// <summary>
    /// RefCountedSurrogate uses these helpers for both writing and reading, so the field keys on
    /// each side match.
    /// </summary>
    public class SerializationHelpers
    {
        /**
         * This signature matches the ISerializable ctor
         */
        public static readonly Type[] ISerializableConstructorSignature = new Type[] { typeof( SerializationInfo ), typeof( StreamingContext ) };

        /**
         * Calculates the number of parents
         */
        static int GetClassHeightInHierarchy( Type t )
        {
            // Counts base types. For example, object has height 0 and a class deriving directly
            // from object has height 1.
            int depth = 0;
            while( true )
            {
                t = t.BaseType;
                if( t == null )
                    break;

                depth = depth + 1;
            }

            return depth;
        }

        /**
         * Returns the name for the field for serialization.
         */
        public static string GetFieldNameForSerialization( FieldInfo field )
        {
            // For example, myName declared two levels below object becomes "myName_2". Renaming a
            // field or moving it to another level changes the key, and existing streams no longer
            // match.
            return field.Name + '_' + GetClassHeightInHierarchy( field.DeclaringType ).ToString();
        }

        /**
         * Tries to locate the ISerializable ctor for the type in question.
         */
        public static ConstructorInfo GetISerializationConstructor( Type t )
        {
            // Only public instance constructors are searched. Returns null when none matches the
            // signature.
            return t.GetConstructor( ISerializableConstructorSignature );
        }

        /**
         * This helper searches through the types to find fields that have the
         * attribute applied.
         * Return all fields that have the attribute (including private types in
         * parentType.
         */
        public static FieldInfo[] GetFieldsThatContainAttribute( Type t, Type attributeType )
        {
            Param.Check( t.IsSerializable );

            ArrayList list = new ArrayList();

            // Walks from the type up to object. DeclaredOnly keeps inherited fields from being
            // listed twice, while base-class private fields are still reached.
            for( Type curType = t; curType != null; curType = curType.BaseType )
            {
                FieldInfo[] infos = curType.GetFields(

                    BindingFlags.DeclaredOnly |
                    BindingFlags.Instance |
                    BindingFlags.Public |
                    BindingFlags.NonPublic
                    );

                foreach( FieldInfo info in infos )
                    if( info.GetCustomAttributes( attributeType, true ).Length > 0 )
                        list.Add( info );
            }

            return (FieldInfo[])list.ToArray( typeof( FieldInfo ) );
        }

        /**
         * This method should work the same as above except that this time
         * the code will search through all types and return those that are
         * serializable.
         */
        public static FieldInfo[] GetSerializableFields( Type t )
        {
            Param.Check( t.IsSerializable );

            ArrayList list = new ArrayList();

            for( Type curType = t; curType != null; curType = curType.BaseType )
            {
                FieldInfo[] infos = curType.GetFields(

                    BindingFlags.DeclaredOnly |
                    BindingFlags.Instance |
                    BindingFlags.Public |
                    BindingFlags.NonPublic
                    );

                // Fields marked NonSerialized are skipped, which keeps RefCountedImpl's count out
                // of the stream.
                foreach( FieldInfo info in infos )
                    if( !info.IsNotSerialized )
                        list.Add( info );
            }

            return (FieldInfo[])list.ToArray( typeof( FieldInfo ) );
        }
    }

    /**
     * This abstract class is a very short cut to writing a new surrogate
     * selector.  This class can handle the chaining of surrogate selectors
     * and will forward a call to the next selector if this one doesn't apply.
     */
    public abstract class ConvenientSurrogateSelectorBase : ISurrogateSelector
    {
        /**
         * Cascading of surrogates
         */
        private ISurrogateSelector myChainedSurrogate;

        /**
         * GetSurrogate implementation
         */
        public abstract ISerializationSurrogate GetSurrogate( Type type,
                                                              StreamingContext context,
                                                              out ISurrogateSelector selector );

        /**
         * Chains a new surrogate selector to the surrogate selector.
         */
        public virtual void ChainSelector( ISurrogateSelector selector )
        {
            // Appends to the end of the chain, so selectors are consulted in the order they were
            // added.
            if( myChainedSurrogate != null )
                myChainedSurrogate.ChainSelector( selector );
            else
                myChainedSurrogate = selector;
        }

        /**
         * Retrieves the next surrogate object.
         */
        public virtual ISurrogateSelector GetNextSelector()
        {
            return myChainedSurrogate;
        }
    }

    /**
     * A standard serialization binder that seems to work fine most
     * of the time.
     */
    public class MySerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Needs an exact match on the full assembly name, version included. A null result leaves
        /// type resolution to the formatter's default binding.
        /// </summary>
        public override Type BindToType( string assemblyName, string typeName )
        {
            foreach( Assembly a in AppDomain.CurrentDomain.GetAssemblies() )
            {
                if( a.FullName != assemblyName )
                    continue;

                // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot
                // be loaded.
                Type[] types = a.GetTypes();
                foreach( Type t in types )
                {
                    if( t.FullName != typeName )
                        continue;

                    return t;
                }
            }

            return null;    
        }

    }

    public class StringSerializer
    {
        public static string SerializeToString( IFormatter formatter, object graph )
        {
            MemoryStream outStream = new MemoryStream();
            formatter.Serialize( outStream, graph );
            // The binary output is decoded as UTF-8. Invalid sequences become replacement
            // characters, so DeserializeFromString recovers the graph only when the formatter's
            // bytes are valid UTF-8.
            return System.Text.Encoding.UTF8.GetString( outStream.ToArray() );
        }

        public static object DeserializeFromString( IFormatter formatter, string s )
        {
            MemoryStream inStream = new MemoryStream( System.Text.Encoding.UTF8.GetBytes( s ) );
            return formatter.Deserialize( inStream );
        }
    }
}
