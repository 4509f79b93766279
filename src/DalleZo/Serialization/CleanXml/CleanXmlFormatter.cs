/*
 * Converts an object graph to and from XML in which each field appears under its own name.
 * Serialize first walks the graph breadth-first to give every object an ID, to register the types
 * it meets, and to find the objects reached more than once. It then writes a type map, a
 * ForwardRef placeholder for the root and each shared object, and the object bodies. Shared
 * objects are referred to by ID through Ref elements. Deserialize reads in the same order: it
 * builds the type lookup, creates empty instances from the ForwardRefs, fills them from the Object
 * elements, and then runs the deserialization callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.Serialization;
using System.Reflection;
using System.Xml;

namespace DalleZo.Serialization.CleanXml
{
	/// <summary>
	/// A formatter that serializes objects to clean xml, which means that field
	/// names are not mangled (like they are using the System.Xml.Serialization.XmlSerializer).
	/// </summary>
	public class CleanXmlFormatter : IFormatter
	{
        /// <summary>
        /// Consulted on both write and read, before ISerializable and plain field handling, so a
        /// surrogate wins for any type it covers.
        /// </summary>
        ISurrogateSelector mySurrogateSelector;
        /// <summary>
        /// Only used on read, where ResolveType asks it for each type in the TypeMap instead of
        /// loading the assembly by name.
        /// </summary>
        SerializationBinder         myBinder;

        /// <summary>
        /// Returns true if the XML input file is a SOAP message.
        /// </summary>
        public static bool IsSoap(string text)
        {
            // Looks at no more than the first 200 characters; TrimStart with an empty set strips
            // leading whitespace, so an indented envelope still matches, while shorter text is
            // taken whole.
            return text.Substring(0, Math.Min(text.Length, 200)).TrimStart(new char[] { }).StartsWith("<SOAP-ENV:Envelope");
        }

		/// <summary>
		/// Cache from Type to its serializable fields, filled on first use by GetSerializableFields
		/// and shared by the write and read paths.
		/// </summary>
		Hashtable						mySerializableFieldsMap = new Hashtable();
		/// <summary>
		/// Passed to surrogates, GetObjectData, deserialization constructors and
		/// IObjectReference.GetRealObject alike.
		/// </summary>
		StreamingContext			myContext = new StreamingContext(StreamingContextStates.All);

		public CleanXmlFormatter() {}
		public CleanXmlFormatter(ISurrogateSelector selector, StreamingContext context)
		{
			mySurrogateSelector = selector;
			myContext = context;
		}

		/// <summary>
		/// Wraps the stream in an XmlTextReader and hands it to the reader-based overload, which
		/// expects an ObjectGraph document.
		/// </summary>
		public object Deserialize(System.IO.Stream stream)
		{
            XmlTextReader reader = new XmlTextReader(stream);
            // With no resolver, the reader does not fetch external resources such as DTDs or
            // entities named in the input.
            reader.XmlResolver = null;
			return Deserialize(reader);
		}

		/// <summary>
		/// Resolves the short names written in the TypeMap back to .NET types, including the array
		/// forms that TypeRegistry.Map produces.
		/// </summary>
		class TypeLookup
		{
			public void Add(string s, Type t)
			{
				myData.Add(s, t);
			}
			public Type this[string name] 
			{
				get 
				{
					// Array names keep only their base name in the table. For example, "Int32[]"
					// splits at '[' into "Int32" and "[]", giving "System.Int32[]", which the base
					// type's assembly resolves.
					int i = name.IndexOf('[');
					if (i == -1)
					{
						return (Type) myData[name];
					}
					else
					{
						Type t = (Type) myData[name.Substring(0, i)];
						string n = t.FullName + name.Substring(i);
						return t.Assembly.GetType(n);
					}
				}
			}

			Hashtable myData = new Hashtable();
		}

		/// <summary>
		/// ReadTypeMap reads the mappings between serialized type names and .NET
		/// types.
		/// </summary>
		TypeLookup ReadTypeMap(XmlTextReader reader) 
		{
			// Expects TypeMap, then any number of Assembly elements each holding Type elements;
			// the loops stop at the first node that is not such an element.
			TypeLookup result = new TypeLookup();

            reader.ReadStartElement("TypeMap");
			while (reader.NodeType == XmlNodeType.Element && reader.Name == "Assembly") 
			{
				string assemblyName = reader.GetAttribute("name");
				if (assemblyName == null)
				{
					throw new XmlException("Tag <Assembly> doesn't contain the name attribute.", null, reader.LineNumber, reader.LinePosition);
				}
                reader.ReadStartElement("Assembly");
				while (reader.NodeType == XmlNodeType.Element && reader.Name == "Type")
				{
                    string my_name = reader.GetAttribute("name");
                    string typename = reader.GetAttribute("type");
                    if (my_name == null || typename == null)
					{
						throw new XmlException("<Type> tag does not contain name and type attributes.", null, reader.LineNumber, reader.LinePosition);
					}
                    // Type elements are written empty, so one Read moves past the element, to the
                    // next Type or to the Assembly end tag.
                    reader.Read();
					// A type that cannot be found can come back as null and is stored as null; the
					// failure only surfaces later, when a ForwardRef names it.
					Type t = ResolveType(typename, assemblyName);
                    result.Add(my_name, t);
				}
                reader.ReadEndElement();
			}            
            reader.ReadEndElement();
			return result;
		}

		/// <summary>
		/// Reads a whole document written by Serialize(XmlTextWriter). The root is the object of
		/// the first ForwardRef, which Serialize always writes for the graph itself.
		/// </summary>
		public object Deserialize(XmlTextReader reader)
		{
            WhitespaceHandling old = reader.WhitespaceHandling;
            // Whitespace between elements is skipped so NodeType checks see elements directly;
            // text reads switch to All locally, and the caller's setting is restored in finally.
            reader.WhitespaceHandling = WhitespaceHandling.None;
            try
            {				
            reader.ReadStartElement("ObjectGraph");
				Hashtable topObjects = new Hashtable();
                TypeLookup typeReg = ReadTypeMap(reader);
                object root = null;
                // Every ForwardRef creates an empty instance under its ID before any body is read,
                // so Ref elements in later bodies can point at objects not yet filled, including
                // cycles.
                while (reader.Name == "ForwardRef" && reader.NodeType == XmlNodeType.Element)
                {
                    long my_id = long.Parse(reader.GetAttribute("ref"), CultureInfo.InvariantCulture);
                    Type type = typeReg[reader.GetAttribute("type")];
                    // IDs from ObjectIDGenerator start at 1, so anything below 1 is rejected
                    // together with an unknown type name.
                    if (my_id < 1 || type == null)
                    {
                        throw new XmlException("ForwardRef does not contain id and type");
                    }
                    object my_fwd;
                    // Arrays need their length up front, taken from the len attribute, because an
                    // array cannot be resized once bodies fill it.
                    if (type.IsArray)
                    {
                        long length = long.Parse(reader.GetAttribute("len"), CultureInfo.InvariantCulture);
                        my_fwd = Array.CreateInstance(type.GetElementType(), length);
                    }
                    else if (type == typeof(string))
                    {
                        // A string cannot be created empty and filled later, so its text is stored
                        // in the ForwardRef itself and read here.
                        reader.ReadStartElement("ForwardRef");
                        my_fwd = reader.ReadString();
                    }
                    else
                    {
						// Creates the instance without running a constructor; fields are filled
						// later by ReadObject.
						my_fwd = FormatterServices.GetSafeUninitializedObject(type);
                    }
                    topObjects.Add(my_id, my_fwd);
                    if (root == null)
                    {
                        root = my_fwd;
                    }
                    // Moves past the ForwardRef, or past its end tag for strings, to the next
                    // sibling.
                    reader.Read();
                }

                ArrayList deserializationCallbacks = new ArrayList();
                // Each top-level Object carries the ref of an instance created above. A ref with
                // no ForwardRef makes o null, and the GetType call then throws.
                while (reader.Name == "Object")
                {
                    long my_id = long.Parse(reader.GetAttribute("ref"), CultureInfo.InvariantCulture);
					object o = topObjects[my_id];
                    object o2 = ReadObject(reader, o.GetType(), o, typeReg, topObjects, deserializationCallbacks);
                    // An IObjectReference can resolve to a different object, so the table and the
                    // root are updated to that replacement.
                    if (o2 != o)
                    {
						topObjects[my_id] = o2;
                        if (root == o)
                        {
                            root = o2;
                        }
                    }
                }            
                
				reader.ReadEndElement();
                // Callbacks run only after every body is filled, so each callback sees a complete
                // graph; the sender is always null.
                foreach (IDeserializationCallback cb in deserializationCallbacks)
                {
                    cb.OnDeserialization(null);
                }
				return root;
			}
			finally
			{
                reader.WhitespaceHandling = old;
            }
		}

        /// <summary>
        /// Used for Data and Ref elements. The index fallback only applies to arrays; any other
        /// element without a name attribute is an error.
        /// </summary>
        string ReadName(XmlTextReader reader, Type type, int count)
        {
            string name = reader.GetAttribute("name");
            if (name == null)
            {
                if (type.IsArray) 
                {
                    name = count.ToString();
                }
                else
                {
                    throw new XmlException("Name attribute not found.", null, reader.LineNumber, reader.LinePosition);
                }
            }
            return name;        
        }

        /// <summary>
        /// Reads one Object element and returns the filled instance. When obj is given (a top
        /// object from a ForwardRef), type is its runtime type; when obj is null, the type comes
        /// from the element's type attribute.
        /// </summary>
        object ReadObject(XmlTextReader reader, Type type, object obj, TypeLookup typeReg, Hashtable topObjects, ArrayList deserializationCallbacks)
		{
            if (type == null)
            {
                type = typeReg[reader.GetAttribute("type")];
            }

            // A string top object was already built from its ForwardRef, so only its element is
            // consumed. A nested empty string is written as an empty Object element, which yields
            // "" here.
            if (type == typeof(string))
            {
                bool isEmptyString = reader.IsEmptyElement;
                // Whitespace is switched on before the start tag is consumed, so leading spaces
                // inside the text are not dropped as insignificant.
                if (obj == null && !isEmptyString) reader.WhitespaceHandling = WhitespaceHandling.All;
                reader.ReadStartElement("Object");
				if (obj != null) return obj;
                if (isEmptyString) return "";

                string s = reader.ReadString();
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.ReadEndElement();
                return s;
			}

            SerializationInfo serInfo;
            // Nested non-string objects have no ForwardRef, so they are created here, arrays with
            // their len attribute.
            if (obj == null)
            {
                if (type.IsArray)
                {
                    int i = int.Parse(reader.GetAttribute("len"), CultureInfo.InvariantCulture);
                    obj = Array.CreateInstance(type.GetElementType(), i);
                }
                else
                {
					obj = FormatterServices.GetSafeUninitializedObject(type);
                }
            }
			bool isEmptyTag = reader.IsEmptyElement;
			reader.ReadStartElement("Object");

            // Every child value is gathered into this SerializationInfo first and applied to obj
            // below in one step.
            serInfo = new SerializationInfo(type, ourFormatterConverter);
            if (!isEmptyTag)
            {
				// Counts child elements of any kind, so for arrays the nth child becomes the entry
				// named n, matching the index the writer used.
				int count = 0;
                while (reader.NodeType == XmlNodeType.Element)
                {
                    string my_name = reader.Name;
                    if (my_name == "Data")
                    {
                        string name = type.IsArray ? count.ToString(CultureInfo.InvariantCulture) : ReadName(reader, type, count);
                        // A null value is written as an element with a null attribute, so an empty
                        // Data element still means the empty string.
                        bool isNull = reader.GetAttribute("null") != null;
                        string s = null;
                        if (isNull)
                        {
                            reader.Read();
                        }
                        else
                        {
                            bool isEmpty = reader.IsEmptyElement;
                            if (!isEmpty) reader.WhitespaceHandling = WhitespaceHandling.All;
                            reader.ReadStartElement("Data");
                            s = isEmpty ? "" : reader.ReadString();
                            reader.WhitespaceHandling = WhitespaceHandling.None;
                            if (!isEmpty)
                            {
                                reader.ReadEndElement();
                            }
                        }
                        
                        // Data values are kept as strings; they are converted to the field type
                        // only when read out of serInfo, through the converter below.
                        serInfo.AddValue(name, s);
                    }
                    else if (my_name == "Object")
                    {
                        string name = type.IsArray ? count.ToString(CultureInfo.InvariantCulture) : reader.GetAttribute("name");

                        if (reader.GetAttribute("null") != null)
                        {
                            serInfo.AddValue(name, null);
                            reader.Read();
                        }
                        else
                        {
                            // Nested objects are read recursively with no known type, so the
                            // element's type attribute decides what is created.
                            serInfo.AddValue(name, ReadObject(reader, null, null, typeReg, topObjects, deserializationCallbacks));
                        }
                    }
                    else if (my_name == "Ref")
                    {
                        string name = type.IsArray ? count.ToString(CultureInfo.InvariantCulture) : ReadName(reader, type, count);
                        long my_id = long.Parse(reader.GetAttribute("ref"), CultureInfo.InvariantCulture);
                        // Looks the object up by ID among the instances created from the
                        // ForwardRefs; if it was not among them, the lookup gives null.
                        serInfo.AddValue(name, topObjects[my_id]);
                        reader.Read();
                    }
                    else
                    {
                        throw new XmlException("Unrecognized element: " + my_name + ".", null, reader.LineNumber, reader.LinePosition);
                    }
					count++;
                }
                reader.ReadEndElement();
            }

            ISurrogateSelector selector = null;
            // The surrogate lookup uses the instance's runtime type, not the declared one.
            ISerializationSurrogate surrogate = mySurrogateSelector == null ? null : mySurrogateSelector.GetSurrogate(obj.GetType(), myContext, out selector);
            if (surrogate != null)
            {
                surrogate.SetObjectData(obj, serInfo, myContext, selector);
            }
            else if (obj is ISerializable)
            {				
                // The special constructor is found by signature and invoked on the
                // already-allocated instance, so no second object is created.
                ConstructorInfo my_constructor = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
                if (my_constructor == null)
                {
                    throw new ArgumentException("ISerializable type " + type.FullName + " does not have a proper deserialization constructor.");
                }
                my_constructor.Invoke(obj, new object[] { serInfo, myContext });
            }
            else if (type.IsArray)
            {
                Array array = (Array) obj;
                int length = array.Length;
				for (int i = 0; i < length; i++)
                {
                    // Entries are looked up by index as strings; the element type passed here
                    // makes the converter turn Data strings into numbers or enums.
                    array.SetValue(serInfo.GetValue(i.ToString(CultureInfo.InvariantCulture), type.GetElementType()), i);
                }
            }
            else
            {
				// Fields are read back under the same names MapMemberToNameAndType gave them on
				// write, so shadowed base fields match their "#n" entries.
				MemberInfo[] serializableFields = GetSerializableFields(obj.GetType());

                ArrayList serializables = new ArrayList();
                List<MemberInfo> members = new List<MemberInfo>();

				for (int i = 0; i < serializableFields.Length; i++)
                {
					string my_name;
					Type t;
					MapMemberToNameAndType(serializableFields[i], serializableFields, out my_name, out t);
					// A missing optional field makes GetValue throw; the catch skips it, so the
					// field keeps its default value.
					if (Attribute.IsDefined(serializableFields[i], typeof(OptionalFieldAttribute)))
					{
                        try
                        {
                            object value = serInfo.GetValue(my_name, t);
                            serializables.Add(value);
                            members.Add(serializableFields[i]);
                        }
                        catch { }						
					}
					else
					{
						serializables.Add(serInfo.GetValue(my_name, t));
                        members.Add(serializableFields[i]);
                    }
				}

                // Only fields with values are set, so optional fields that were skipped stay
                // untouched.
                FormatterServices.PopulateObjectMembers(obj, members.ToArray(), serializables.ToArray());
            }

			// Resolution happens after population so GetRealObject can use the filled state. Refs
			// already handed out still point at the original instance.
			if (obj is IObjectReference)
			{
                obj = ((IObjectReference)obj).GetRealObject(myContext);
            }

            if (obj is IDeserializationCallback)
            {
                deserializationCallbacks.Add(obj);
            }

            return obj;
		}

        /// <summary>
        /// The binder, when set, decides alone; otherwise the assembly is loaded by name and the
        /// type looked up case-insensitively, giving null if it is not found.
        /// </summary>
        Type ResolveType(string typeName, string assemblyName)
        {
            if (myBinder != null)
            {
                return myBinder.BindToType(assemblyName, typeName);
            }
            return Assembly.LoadWithPartialName(assemblyName).GetType(typeName, false, true);
        }

        /// <summary>
        /// Closing the XmlTextWriter also closes the TextWriter passed in, even when Serialize
        /// throws.
        /// </summary>
        public void Serialize(System.IO.TextWriter textWriter, object graph)
        {
            XmlTextWriter writer = new XmlTextWriter(textWriter);
            try
            {
                Serialize(writer, graph);
            }
            finally
            {
                writer.Close();
            }
        }
        public void Serialize(System.IO.Stream stream, object graph)
        {
            // A null encoding makes the XmlTextWriter write UTF-8; the stream is closed along with
            // it.
            XmlTextWriter writer = new XmlTextWriter(stream, null);
            try
            {
                Serialize(writer, graph);
            }
            finally
            {
                writer.Close();
            }
        }
        /// <summary>
        /// Writes the complete ObjectGraph element. The order of sections matters to Deserialize:
        /// TypeMap, then ForwardRefs with the root first, then Object bodies with the root first.
        /// </summary>
        public void Serialize(XmlTextWriter writer, object graph)
        {
            writer.WriteStartElement("ObjectGraph");
            // Slot 0 is a placeholder, so the slot for an object's ID lines up with the ID itself:
            // IDs start at 1, and Visit appends one slot per new object in ID order.
            IntArray parentCount = new IntArray();
            parentCount.Add(0);
            ObjectIDGenerator idGen = new ObjectIDGenerator();
            // With this comparer, keys match only when they are the same reference, so two
            // distinct but Equal objects are still kept apart.
            Hashtable topObjects = new Hashtable(null, new ObjectComparer());

			TypeRegistry typeReg = new TypeRegistry(); 
            Hashtable topObjectTypes = new Hashtable();
            // After the walk, topObjects holds every object reached at least twice, other than
            // strings, and topObjectTypes holds the written type of every visited object.
            VisitAllStartingWith(graph, myContext, new CountObjectParentsVisitor(parentCount, topObjects, typeReg, topObjectTypes), idGen);

            // The root always gets a ForwardRef and a ref-based body, so it is added even when
            // reached only once.
            if (!topObjects.Contains(graph))
            {
                topObjects.Add(graph, graph);
                bool n;
                parentCount[idGen.GetId(graph, out n)] = 2;
            }

			// Lists each registered type under its assembly so the reader can map short names
			// back. Types are registered during the walk, so the map is complete before any body
			// refers to one.
			writer.WriteStartElement("TypeMap");
			IDictionaryEnumerator registryEnum = typeReg.AssemblyMap.GetEnumerator();
			while (registryEnum.MoveNext())
			{
				Assembly assembly = (Assembly) registryEnum.Key;
				writer.WriteStartElement("Assembly");
				writer.WriteAttributeString("name", assembly.FullName);				
				IDictionary assemblyMap = (IDictionary) registryEnum.Value;
				foreach (Type t in assemblyMap.Keys) 
				{
					string name = (string) assemblyMap[t];
					writer.WriteStartElement("Type");
					writer.WriteAttributeString("name", name);
					writer.WriteAttributeString("type", t.FullName);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

            // Create all ForwardRefs, so that deserialization can begin to
            // create objects with circular references.
            WriteForwardRef(graph, writer, typeReg, idGen, (Type) topObjectTypes[graph]);
            foreach (object o in topObjects.Keys)
            {
                if (o != graph)
                {
                    WriteForwardRef(o, writer, typeReg, idGen, (Type) topObjectTypes[o]);
                }
            }

            // The root body is written first; shared objects follow as separate top-level Objects,
            // while objects reached once are nested inside their parent.
            Save(writer, graph, idGen, parentCount, myContext, topObjects, typeReg, null);
            foreach (object o in topObjects.Keys)
            {
                if (o != graph)
                {
                    Save(writer, o, idGen, parentCount, myContext, topObjects, typeReg, null);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The type written is the one recorded during the walk, which may differ from the runtime
        /// type when GetObjectData or a surrogate changed it.
        /// </summary>
        void WriteForwardRef(object obj, XmlTextWriter writer, TypeRegistry typeReg, ObjectIDGenerator idGen, Type type)
        {
            writer.WriteStartElement("ForwardRef");
            writer.WriteAttributeString("type", typeReg.Map(type));
            if (obj.GetType().IsArray)
            {
                writer.WriteAttributeString("len", ((Array)obj).Length.ToString(CultureInfo.InvariantCulture));
            }
            bool b;
            // Every object written here was given an ID during the walk, so HasId returns that
            // existing ID.
            long objId = idGen.HasId(obj, out b);
            writer.WriteAttributeString("ref", objId.ToString(CultureInfo.InvariantCulture));
            // The string's text goes into the placeholder, because the reader cannot fill a string
            // later.
            if (obj.GetType() == typeof(string))
            {
                writer.WriteString(obj.ToString());
            }
            writer.WriteEndElement();
        }
    
		/// <summary>
		/// Writes one Object element. A top object is identified only by its ref, since its type
		/// and length are already in its ForwardRef. A nested object carries type, len and name
		/// attributes.
		/// </summary>
		void Save(XmlTextWriter writer, object obj, ObjectIDGenerator idGen, IntArray parentCount, StreamingContext context, Hashtable topObjects, TypeRegistry typeReg, string name)
		{
			writer.WriteStartElement("Object");
            bool isArray = obj.GetType().IsArray;
            bool isTopObject = topObjects.Contains(obj);

            IEnumerableTypePair ty = null;
            Type realType = null;
            if (obj.GetType() != typeof(string))
            {
                // Strings are written as text, so their fields are never read.
                ty = ReadObjectData(obj, context);
                realType = ty.Type;
            }
            else
            {
                realType = typeof(string);
            }

            if (isTopObject)
            {
                bool b;
                long id = idGen.HasId(obj, out b);
                if (!b)
                {
                    writer.WriteAttributeString("ref", id.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                writer.WriteAttributeString("type", typeReg.Map(realType));
            }
            if (isArray && !isTopObject)
            {
                writer.WriteAttributeString("len", ((Array)obj).Length.ToString(CultureInfo.InvariantCulture));
            }
            if (name != null)
            {
                writer.WriteAttributeString("name", name);
            }

            if (obj.GetType() == typeof(string))
            {
                if (!isTopObject)
                    writer.WriteString(obj.ToString());
            }
            else
            {
                foreach (NameTypeValue nameTypeValue in ty.IEnumerable)
                {
                    Type type = nameTypeValue.DeclaredType;
                    object value = nameTypeValue.Value;
                    // Decides by declared type: primitive, enum and string fields become Data
                    // text. A string stored in a field of type object instead falls through and is
                    // written as a nested Object.
                    if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                    {
                        writer.WriteStartElement("Data");
                        if (!isArray)
                        {
                            writer.WriteAttributeString("name", nameTypeValue.Name);
                        }
                        if (value != null)
                        {
                            if (value is IFormattable)
                            {
                                // Formattable values use the invariant culture, and the converter
                                // parses them the same way, so output does not depend on the
                                // current culture.
                                writer.WriteString(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                writer.WriteString(value.ToString());
                            }
                        }
                        else
                        {
                            writer.WriteAttributeString("null", "true");
                        }
                        writer.WriteEndElement();                    
                    }
                    else if (type.IsValueType || value == null || !topObjects.Contains(value))
                    {
                        // Value types, nulls and objects reached once are written inline. A null
                        // is written as an Object with a null attribute so the reader can tell it
                        // from a missing entry.
                        if (value != null)
                        {
                            Save(writer, value, idGen, parentCount, context, topObjects, typeReg, isArray ? null : nameTypeValue.Name);
                        }
                        else
                        {
                            writer.WriteStartElement("Object");
                            writer.WriteAttributeString("null", "true");
                            if (!isArray)
                            {
                                writer.WriteAttributeString("name", nameTypeValue.Name);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        // An object reached more than once is written only as a Ref to its ID; its
                        // body is written once, at the top level.
                        bool b;
                        long id = idGen.HasId(value, out b);
                        writer.WriteStartElement("Ref");
                        if (!isArray)
                        { 
                            writer.WriteAttributeString("name", nameTypeValue.Name);
                        }
                        writer.WriteAttributeString("ref", id.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();                    
                    }
                }
            }
			writer.WriteEndElement();
        }     

        /// <summary>
        /// Breadth-first walk over the queue. An object is expanded only on its first visit, and
        /// each later arrival counts as another parent, so cycles end.
        /// </summary>
        void VisitAllStartingWith(object o, StreamingContext context, Visitor visitor, ObjectIDGenerator idGen)
		{
			if (o == null) return;            
			ArrayList graphQueue = new ArrayList();
			graphQueue.Add(o);
			while (graphQueue.Count != 0)
			{
                object graphObj = graphQueue[0];
                bool isFirst;
                // GetId hands out IDs in the order objects are first seen, which is what keeps
                // parentCount slots aligned with IDs.
                long objId = idGen.GetId(graphObj, out isFirst);
				if (isFirst)
				{                    
                    IEnumerableTypePair ty = ReadObjectData(graphObj, context);
                    IEnumerable enumer = ty.IEnumerable;                    
                    visitor.Visit(graphObj, ty.Type, objId);
                    foreach (NameTypeValue nameTypeValue in enumer)
					{
                        // Enum types are registered even though enum values are written as Data,
                        // so their short names appear in the TypeMap.
                        if (nameTypeValue.DeclaredType.IsEnum)
                        {
                            visitor.VisitEnumType(nameTypeValue.DeclaredType);
                        }
                        else if (!nameTypeValue.DeclaredType.IsPrimitive && nameTypeValue.DeclaredType != typeof(string))
                        {
                            // Only non-primitive, non-string values are queued; nulls are dropped.
                            // Values held in fields of type object are queued whatever their
                            // runtime type.
                            if (nameTypeValue.Value != null)
							{
								graphQueue.Add(nameTypeValue.Value);
							}
                        }
					}
				}
                else
                {
                    // Called every time a queued object already has an ID, for example when two
                    // fields point at the same instance.
                    visitor.VisitAgain(graphObj, objId);
                }
                // RemoveAt(0) comes after the children are appended, so the queue is served in
                // FIFO order.
                graphQueue.RemoveAt(0);
			}
		}

		/// <summary>
		/// One entry to write: the member name, the type used to choose Data, Object or Ref, and
		/// the value.
		/// </summary>
		struct NameTypeValue
		{
			public string		Name;
			public Type			DeclaredType;
			public object		Value;
		}

		/// <summary>
		/// Loads the assembly named in the SerializationInfo, so a type changed through SetType is
		/// the one written and later recreated.
		/// </summary>
		static Type ExtractType(SerializationInfo serInfo)
		{
			return AppDomain.CurrentDomain.Load(serInfo.AssemblyName).GetType(serInfo.FullTypeName);
        }

        /// <summary>
        /// Pairs the entries to write with the type to record for the object, which differs from
        /// the runtime type when SerializationInfo was redirected.
        /// </summary>
        class IEnumerableTypePair
        {
            public readonly IEnumerable     IEnumerable;
            public readonly Type            Type;

            public IEnumerableTypePair(IEnumerable en, Type t)
            {
                IEnumerable = en;
                Type = t;
            }
        }

        /// <summary>
        /// The walk and Save both get an object's entries here, so both see the same names and the
        /// same order.
        /// </summary>
        IEnumerableTypePair ReadObjectData(object o, StreamingContext context)
        { 
			if (o.GetType().IsArray)
			{
                return new IEnumerableTypePair(new ArrayEnumerable((IEnumerable) o), o.GetType());
            }
            else
            {
                ISurrogateSelector selector;
                // The surrogate check uses the field context, ignoring the context parameter, just
                // as ReadObject does on the way back.
                ISerializationSurrogate surrogate = mySurrogateSelector == null ? null : mySurrogateSelector.GetSurrogate(o.GetType(), myContext, out selector);
                if (surrogate != null)
                {
                    SerializationInfo si = new SerializationInfo(o.GetType(), ourFormatterConverter);
                    surrogate.GetObjectData(o, si, myContext);

                    return new IEnumerableTypePair(new SerializationInfoEnumerable(si), ExtractType(si));
                }                
                else if (o is ISerializable)
                {
					ISerializable ser = (ISerializable) o;
                    SerializationInfo si = new SerializationInfo(o.GetType(), ourFormatterConverter);
					ser.GetObjectData(si, myContext);
                    return new IEnumerableTypePair(new SerializationInfoEnumerable(si), ExtractType(si));
                }
                else
                {
					// Plain objects give one entry per serializable field, named as on read and
					// typed by the field's declared type; a NameTypeValue array serves directly as
					// the enumerable.
					MemberInfo[] serializableFields = GetSerializableFields(o.GetType());
					object[] data = FormatterServices.GetObjectData(o, serializableFields);
					NameTypeValue[] ntv = new NameTypeValue[data.Length];
					for (int i=0; i<data.Length; i++)
					{
						string name;
						Type t;
						MapMemberToNameAndType(serializableFields[i], serializableFields, out name, out t);
						ntv[i].Name = name;
						ntv[i].DeclaredType = t;
						ntv[i].Value = data[i];
					}
                    return new IEnumerableTypePair(ntv, o.GetType());
                }
			}
		}

		/// <summary>
		/// Collects instance fields of the type and all its bases, derived first, and caches the
		/// array per type.
		/// </summary>
		MemberInfo[] GetSerializableFields(Type t)
		{
			MemberInfo[] result = (MemberInfo[]) mySerializableFieldsMap[t];
			if (result == null)
			{
				ArrayList temp = new ArrayList();
				Type typeToExamine = t;
				do
				{
					foreach (FieldInfo f in typeToExamine.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance))
					{
						// Fields are kept unless marked NonSerialized. A NonSerialized field is
						// still kept when it carries CleanXmlSerializableAttribute.
						if ((f.Attributes & FieldAttributes.NotSerialized) != FieldAttributes.NotSerialized)
						{
							temp.Add(f);
						}
						else if (f.GetCustomAttributes(typeof(CleanXmlSerializableAttribute), false).Length != 0)
						{
							temp.Add(f);
						}
					}
					typeToExamine = typeToExamine.BaseType;
				} while (typeToExamine != null);
				result = (MemberInfo[]) temp.ToArray(typeof(MemberInfo));
				mySerializableFieldsMap.Add(t, result);
			}
			return result;
		}

		/// <summary>
		/// Gives each field a name unique within its object. When a class hides a base field of the
		/// same name, the hiding field gets a numbered suffix.
		/// </summary>
		void MapMemberToNameAndType(MemberInfo member, MemberInfo[] allMembers, out string name, out Type t)
		{
			t = ((FieldInfo) member).FieldType;
			int overloads = 1;
			for (int i = 0; i < allMembers.Length; i++)
			{
				// Counts fields with the same name declared in the field's own class or one of its
				// base classes. With Base.x and Derived : Base also declaring x, Derived.x counts
				// Base.x and becomes "x#2", while Base.x stays "x".
				if (allMembers[i] != member && allMembers[i] != member && allMembers[i].Name == member.Name && allMembers[i].DeclaringType.IsAssignableFrom(member.DeclaringType))
				{
					overloads++;
				}
			}
			if (overloads == 1)
			{
				name = member.Name;
			}
			else
			{
				name = member.Name + "#" + overloads.ToString();
			}
		}

		/// <summary>
		/// Presents an array as entries named "0", "1", …, all with the array's element type as
		/// declared type, so Save and the walk treat arrays like objects.
		/// </summary>
		class ArrayEnumerable : IEnumerable
		{
			readonly IEnumerable myArray;
			public ArrayEnumerable(IEnumerable array) {myArray = array;}            
            
			public IEnumerator GetEnumerator()
			{
                return new MyEnumerator(myArray.GetEnumerator(), myArray.GetType().GetElementType());
			}

            class MyEnumerator : IEnumerator
            {
                readonly IEnumerator myArray;
                readonly Type myElementType;
                int myPos = -1;

                public MyEnumerator(IEnumerator array, Type elementType)
                {
                    myArray = array; myElementType = elementType;
                }

                public void Reset()
                {
                    myArray.Reset();
                    myPos = -1;
                }

                public object Current
                {
                    get
                    {                        
                        // The declared type is the element type for every entry, so a primitive
                        // array is written entirely as Data elements.
                        return new NameTypeValue() { DeclaredType = myElementType, Value = myArray.Current, Name = myPos.ToString(CultureInfo.InvariantCulture) };
                    }
                }

                public bool MoveNext()
                {
                    if (myArray.MoveNext())
                    {
                        // The position advances only on success, so Current's name matches the
                        // element that MoveNext just reached.
                        myPos++;
                        return true;
                    }
                    return false;
                }
            }
		}

		/// <summary>
		/// Presents a SerializationInfo filled by GetObjectData or a surrogate as the same name,
		/// type and value entries used for plain fields.
		/// </summary>
		class SerializationInfoEnumerable : IEnumerable
		{
			readonly SerializationInfo myInfo;
			public SerializationInfoEnumerable(SerializationInfo info) {myInfo = info;}            
            
			public IEnumerator GetEnumerator()
			{
                return new MyEnumerator(myInfo.GetEnumerator());
			}

            class MyEnumerator : IEnumerator
            {
                readonly SerializationInfoEnumerator myEnumerator;
                public MyEnumerator(SerializationInfoEnumerator enu)
                {
                    myEnumerator = enu;
                }

                public void Reset()
                {
                    myEnumerator.Reset();
                }

                public object Current
                {
                    get
                    {                        
                        // The declared type is the one given to AddValue, which decides whether a
                        // value becomes Data, a nested Object or a Ref.
                        return new NameTypeValue() { Value = myEnumerator.Value, DeclaredType = myEnumerator.ObjectType, Name = myEnumerator.Name };
                    }
                }

                public bool MoveNext()
                {
                    return myEnumerator.MoveNext();
                }
            }
		}

        /// <summary>
        /// One shared converter for all SerializationInfo instances, on read and on write.
        /// </summary>
        static readonly MyFormatterConverter ourFormatterConverter = new MyFormatterConverter();

        /// <summary>
        /// Because IFormatterConverter is listed again, calls through the interface, as
        /// SerializationInfo makes them, reach this Convert and not the base one.
        /// </summary>
        class MyFormatterConverter : FormatterConverter, IFormatterConverter
        {
            public new object Convert(object obj, Type type)
            {
                // Enums are written by ToString, giving their names, for example "Red"; Enum.Parse
                // turns that text back into the enum value.
                if (type.IsEnum)
                {
                    return Enum.Parse(type, obj.ToString());
                }
                else
                {
                    return base.Convert(obj, type);
                }
            }
        }

		/// <summary>
		/// Growable list of int parent counts addressed by long object IDs, starting at 100 slots
		/// and doubling when full.
		/// </summary>
		class IntArray
		{
			public void Add(int i)
			{
				if (myCount == myData.Length) 
				{
					int[] newData = new int[myData.Length * 2];
					myData.CopyTo(newData, 0);
					myData = newData;
				}
				myData[myCount++] = i;
			}
			/// <summary>
			/// Any index at or beyond Count, or below 0, throws ArgumentException, so IDs must have
			/// a slot appended before they are used.
			/// </summary>
			public int this[long index] 
			{
				get 
				{
					CheckIndex(index);
					return myData[index];
				}
				set
				{
					CheckIndex(index);
					myData[index] = value;
				}
			}
			public long Count { get {return myCount;} }
			void CheckIndex(long index)
			{
				if (index >= myCount || index < 0)
				{
					throw new ArgumentException("Index out of range");
				}
			}
			int[] myData = new int[100]; 
			long myCount = 0;
		}

        /// <summary>
        /// Gives each type a short name unique across all assemblies and groups the names by
        /// assembly for the TypeMap.
        /// </summary>
        class TypeRegistry
        {
            /// <summary>
            /// The primitive types, string and object are registered up front, so Data and Object
            /// elements of these types always have names.
            /// </summary>
            public TypeRegistry()
            {
				Register(typeof(bool));
				Register(typeof(byte));
				Register(typeof(sbyte));
				Register(typeof(short));
				Register(typeof(ushort));
				Register(typeof(int));
                Register(typeof(uint));
				Register(typeof(long));
				Register(typeof(ulong));
				Register(typeof(char));
                Register(typeof(double));
				Register(typeof(float));
                Register(typeof(string));
                Register(typeof(object));
            }
            public void Register(Type t)
            {
                // An array registers its innermost element type; Map adds the brackets back.
                while (t.IsArray)
                {
                    t = t.GetElementType();
                }                
                Hashtable assemblyMap = (Hashtable) myHash[t.Assembly];
                if (assemblyMap == null)
                {
                    assemblyMap = new Hashtable();
                    myHash.Add(t.Assembly, assemblyMap);
                }
				// A type registered twice keeps its first name.
				if (assemblyMap[t] == null)
				{
					ListDictionary typeNameMap = (ListDictionary) myNameMap[t.Name];
					if (typeNameMap == null)
					{
						typeNameMap = new ListDictionary();
						myNameMap.Add(t.Name, typeNameMap);
					}
					// The first type with a given simple name keeps it; later types with that name
					// from other namespaces or assemblies get suffixes. For example, the second
					// "Item" becomes "Item#1" and the third "Item#2".
					assemblyMap[t] = typeNameMap.Count == 0 ? t.Name : t.Name + "#" + typeNameMap.Count;
					typeNameMap[t] = typeNameMap.Count;
				}
            }            
            /// <summary>
            /// Adds one "[]" for each array level, so int[][] maps to "Int32[][]"; TypeLookup
            /// resolves that by appending the brackets to the base type's full name.
            /// </summary>
            public string Map(Type t)
            {                
                int arrayLevel = 0;
                while (t.IsArray)
                {
                    arrayLevel++;
                    t = t.GetElementType();
                }
				// The element type must have been registered before; Map does not register
				// anything.
				string result = (string) ((Hashtable)myHash[t.Assembly])[t];
				if (arrayLevel > 0)
				{
					for (int i = 0; i < arrayLevel; i++)
					{
						result += "[]";
					}
				}
				return result;
            }
			public IDictionary AssemblyMap {get {return myHash;}}
			
			Hashtable myHash = new Hashtable();
			Hashtable myNameMap = new Hashtable();
        }
        public SerializationBinder Binder { get { return myBinder; } set { myBinder = value; } }
        public StreamingContext Context { get { return myContext; } set { myContext = value; } }
        public ISurrogateSelector SurrogateSelector { get { return mySurrogateSelector; } set { mySurrogateSelector = value; } }

        /// <summary>
        /// Callbacks for the graph walk: Visit for each new object, VisitAgain for each further
        /// arrival, and VisitEnumType for each enum-typed entry.
        /// </summary>
        interface Visitor
        {
            void Visit(object o, Type t, long id);
            void VisitAgain(object o, long id);
            void VisitEnumType(Type t);
        }

        class ObjectComparer : IComparer
        {
            // If x and y are the same object, we want to return 0
            public int Compare(object x, object y)
            {
                // Compare serves only as an equality test for the Hashtable; hash codes still come
                // from each object's own GetHashCode.
                return x == y ? 0 : 1;
            }
        }

        /// <summary>
        /// Counts how many times each object is reached and marks those reached twice as top
        /// objects, while registering every type it meets.
        /// </summary>
        class CountObjectParentsVisitor : Visitor
        {
            readonly IntArray myParentCount;
            readonly Hashtable myTopObjects;
            readonly TypeRegistry myTypeReg;
            readonly Hashtable myTopObjectTypes;

            public CountObjectParentsVisitor(IntArray parentCount, Hashtable topObjects, TypeRegistry typeReg, Hashtable topObjectTypes)
            {
                myParentCount = parentCount;
                myTopObjects = topObjects;
                myTypeReg = typeReg;
                myTopObjectTypes = topObjectTypes;
            }

            /// <summary>
            /// Appends the object's first count of 1 at the slot matching its new ID, and records
            /// the written type for its ForwardRef.
            /// </summary>
            public void Visit(object o, Type t, long id)
            {
                myParentCount.Add(1);
                myTypeReg.Register(t);
                myTopObjectTypes[o] = t;
            }

            public void VisitAgain(object o, long id)
            {
				// Strings are never made shared, so a repeated string is written inline each time.
				if (o is string) return;
                int n = ++myParentCount[id];
                // The test for exactly 2 adds each shared object once, however many more parents
                // it has.
                if (n == 2)
                {
                    myTopObjects.Add(o, o);
                }
            }

            public void VisitEnumType(Type t)
            {
                myTypeReg.Register(t);
            }
        }
	}
}
