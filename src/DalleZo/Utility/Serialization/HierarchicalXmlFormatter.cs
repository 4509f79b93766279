using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections;

using System.Text;
using System.Globalization;
using System.Security;
using System.Security.Permissions;

using System.Reflection;
using System.Runtime.Serialization;

using System.Drawing;
using System.Windows.Forms;
using CommonUtility;


namespace DalleZo.Utility.Serialization
{
	/// <summary>
	/// <para> Hierarchical format serializer. </para>
	/// <para> This serializer only renders object data in a hierarchical format, uses reflection to determine the type of the object, and toe construct an empty instance of the object. </para>
	/// </summary>
	[Serializable]
	public class HierarchicalXmlFormatter: Formatter, ISerializable
	{
		// root element
		private string myRootElement;
		// default item name
		private string myDefaultItemName;

		//...........................................................................


		/// <summary>
		/// Constructor
		/// </summary>
		public HierarchicalXmlFormatter()
		{
			myRootElement = "root";
			myDefaultItemName = "item";
			myContext = new StreamingContext(StreamingContextStates.All); 
		}

		//...........................................................................

		/// <summary>
		/// Constructor accepting the serialization information objects.
		/// </summary>
		/// <param name="info">    Object holding serialized data. </param>
		/// <param name="context"> Streaming context (ignored). </param>
		public HierarchicalXmlFormatter(SerializationInfo info, StreamingContext context): this()
		{
			ContentAsXml = (string)info.GetValue("XmlContent", typeof(string));
		}

		//...........................................................................

		/// <summary>
		/// Puts the Formatter's data into the SerializationInfo
		/// </summary>
		/// <param name="info">    Object holding serialized data. </param>
		/// <param name="context"> Streaming context (ignored). </param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Param.NotNull(info, context);
			info.AddValue("XmlContent", ContentAsXml, typeof(string));
		}

		//...........................................................................

		/// <summary>
		/// Binder property
		/// </summary>
		public override SerializationBinder Binder
		{
			get
			{
				return myBinder;
			}
			[ParametersChecked]
			set
			{
				myBinder = value;
			}
		}

		//...........................................................................

		/// <summary>
		/// Context property
		/// </summary>
		public override StreamingContext Context
		{
			get
			{
				return myContext;
			}
			set
			{
				myContext = value;
			}
		}

		//...........................................................................

		/// <summary>
		/// SurrogateSelector property
		/// </summary>
		public override ISurrogateSelector SurrogateSelector
		{
			get
			{
				return mySurrogateSelector;
			}
			[ParametersChecked]
			set
			{
				mySurrogateSelector = value;
			}
		}
		
		//...........................................................................

		/// <summary>
		/// Root name property
		/// </summary>
		public string RootName
		{
			get
			{
				return myRootElement;
			}
			[ParametersChecked]
			set
			{
				myRootElement = value;
			}
		}
		
		//...........................................................................

		/// <summary>
		/// Default item name
		/// </summary>
		public string DefaultItemName
		{
			get
			{
				return myDefaultItemName;
			}
			set
			{
				Param.NotNull(value);
				myDefaultItemName = value;
			}
		}

		//...........................................................................

		/// <summary>
		/// Begin writing on a given stream
		/// </summary>
		/// <param name="serializationStream"> A serialization stream to write to. </param>
		public void BeginWrite(Stream serializationStream)
		{
			Param.NotNull(serializationStream);

			myInternalWriteStream = false;
			myXmlWriter = new XmlTextWriter(serializationStream, ourEncoding);
			myXmlWriter.Formatting = ourXmlFormatting;
			myXmlWriter.Indentation = ourIndentation;
			if (myRootElement != null)
			{
				myXmlWriter.WriteStartElement(myRootElement);
			}
		}

		//...........................................................................

		/// <summary>
		/// Begin writing on an internal default memory stream.
		/// </summary>
		public void BeginWrite()
		{
			MemoryStream serializationStream = new MemoryStream();
			myInternalWriteStream = true;
			myXmlWriter = new XmlTextWriter(serializationStream, ourEncoding);
			myXmlWriter.Formatting = ourXmlFormatting;
			myXmlWriter.Indentation = ourIndentation;
			if (myRootElement != null)
			{
				myXmlWriter.WriteStartElement(myRootElement);
			}
		}

		//...........................................................................

		/// <summary>
		/// Begin writing on an external stream, with a specific name
		/// </summary>
		/// <param name="serializationStream"> The serialization stream to write to. </param>
		/// <param name="rootName">            Root element name to use. </param>
		public void BeginWrite
		(	Stream serializationStream,
			string rootName
		)
		{
			Param.NotNull(serializationStream, rootName);
			RootName = rootName;
			BeginWrite(serializationStream);
		}

		//...........................................................................

		
		/// <summary>
		/// Begin writing on an internal default memory stream, with a specific name
		/// </summary>
		/// <param name="rootName"> Root element name to use. </param>
		public void BeginWrite(string rootName)
		{
			Param.NotNull(rootName);
			RootName = rootName;
			BeginWrite();
		}

		//...........................................................................

		/// <summary>
		/// End an active write operation
		/// </summary>
		public void EndWrite()
		{
			if (myRootElement != null)
			{
				myXmlWriter.WriteEndElement();
			}
			if (myInternalWriteStream)
			{
				MemoryStream memStream  = myXmlWriter.BaseStream as MemoryStream;
				mySavedMemBufferLength = memStream.Position;
				myXmlWriter.Close();
				mySavedMemBuffer        = memStream.ToArray();
				myInternalWriteStream   = false;
			}
			else
			{
				myXmlWriter.Close();
			}
			myXmlWriter = null;
		}
		
		//...........................................................................

		/// <summary>
		/// Current write stream (or null if serialization does not take place)
		/// </summary>
		public Stream WriteStream
		{
			get
			{
				if (myXmlWriter == null)
				{
					return null;
				}
				return myXmlWriter.BaseStream;
			}
		}

		//...........................................................................

		/// <summary>
		/// Current read stream (or null if deserialization does not take place)
		/// </summary>
		public Stream ReadStream
		{
			get
			{
				return myXmlReaderStream;
			}
		}

		//...........................................................................

		/// <summary>
		/// Encode a string to be persisted into a binary. Useful if the string will be saved using other means.
		/// </summary>
		/// <param name="s"> String to encode. </param>
		/// <returns> Encoded data as byte array. </returns>
		public static byte[] EncodeString(string s)
		{
			Param.NotNull(s);
			byte [] buff = ourEncoding.GetBytes(s);
			return buff;
		}

		//...........................................................................


		/// <summary>
		/// Decode a binary (as given by EncodeString) to a string. 
		/// </summary>
		/// <param name="buff"> Encoded data as byte array. </param>
		/// <returns> Decoded string. </returns>
		public static string DecodeString(byte[] buff)
		{
			Param.NotNull(buff);
			return ourEncoding.GetString(buff);
		}

		//...........................................................................

		/// <summary>
		/// Serialize all <c>XmlBlockSerializable</c> items in <paramref name="graph"></paramref> and write to <paramref name="serializationStream"/>, adding a '\n' separator if the stream already contains serialized data.
		/// </summary>
		/// <param name="serializationStream"> Stream to write to. </param>
		/// <param name="graph">               <c>XmlSerializable</c> object to save. </param>
		public override void Serialize(Stream serializationStream, object graph)
		{
			Param.NotNull(serializationStream);
			
			bool useCurrent         = (myXmlWriter != null) && (myXmlWriter.BaseStream == serializationStream); 
			
			if (useCurrent)
			{
				Serialize(graph);
				return;
			}
			
			HierarchicalXmlFormatter formatter = new HierarchicalXmlFormatter();
			
			formatter.RootName          = null;
			formatter.Binder            = Binder;
			formatter.Context           = Context;
			formatter.SurrogateSelector = SurrogateSelector;

			formatter.BeginWrite();
			
			formatter.Serialize(graph);
			
			formatter.EndWrite();
			formatter.BeginRead();
			
			string xml = formatter.CurrentNodeAsXml;
			formatter.EndRead();
			byte[] rsltXml;
			if (serializationStream.Position > 0)
			{
				byte[] vs = EncodeString("\n");
				serializationStream.Write(vs, 0, vs.Length);
			}
			rsltXml = EncodeString(xml);
			serializationStream.Write(rsltXml, 0, rsltXml.Length);
			
			formatter = null;
		}

		//...........................................................................

		/// <summary>
		/// Serialize an object graph into the current formatter. A default name is given to all items.
		/// </summary>
		/// <param name="graph"> Object to serialize. </param>
		[ParametersChecked]
		public void Serialize(object graph)
		{
			if (graph is NamedValue)
			{
				SerializeNamedValue(graph as NamedValue);
				return;
			}
			if (graph is NamedValues)
			{
				SerializeNamedValues(graph as NamedValues);
				return;
			}
			if (graph is HierarchicalXmlFormatter)
			{
				HierarchicalXmlFormatter formatter = graph as HierarchicalXmlFormatter;

				string rootName = formatter.RootName != null ? formatter.RootName : myDefaultItemName;
				Serialize(graph, rootName, false);
				return;
			}
			Serialize(graph, myDefaultItemName, false);
		}

		//...........................................................................

		/// <summary>
		/// Serialize a named object into the current formatter. A default name is given to all items.
		/// </summary>
		/// <param name="nv"> Named Value to serialize. </param>
		private void SerializeNamedValue(NamedValue nv)
		{
			Serialize(nv.Value, nv.Name, true);
		}

		//...........................................................................

		/// <summary>
		/// Serialize a list of named object into the current formatter, respectively. A default name is given to all items.
		/// </summary>
		/// <param name="nvs"> List of Named Values to serialize. </param>
		private void SerializeNamedValues(NamedValues nvs)
		{

			string[] names = nvs.Names;
			WriteItemStart(nvs.Name, false, null);
			myXmlWriter.WriteAttributeString("namedList", "true");
			foreach (string name in names)
			{
				Serialize(nvs[name], name);
			}
			WriteItemEnd();
		}

		//...........................................................................

		/// <summary>
		/// Check if the current node contains a named value.
		/// </summary>
		/// <returns>  True if the current node contains a named value. </returns>
		private bool IsNamedValue()
		{
			return myXmlReader.GetAttribute("namedValue") != null;
		}

		//...........................................................................

		/// <summary>
		/// Check if the current node contains a named value list.
		/// </summary>
		/// <returns>  True if the current node contains a named value list. </returns>
		private bool IsNamedValues()
		{
			return myXmlReader.GetAttribute("namedList") != null;
		}

		//...........................................................................

		/// <summary>
		/// Deserialize the current node to a named value.
		/// </summary>
		/// <returns>  Deserialized named value. Returns null if current node is not a named value. </returns>
		private NamedValue DeserializeNamedValue()
		{
			if (!IsNamedValue())
			{
				return null;
			}
			object val;
			string name;
			Type t;
			if (!DeserializeNode(out val, out name, out t))
			{
				return null;
			}
			return new NamedValue(name, val);
		}

		//...........................................................................

		/// <summary>
		/// Deserialize the current node to a named value list.
		/// </summary>
		/// <returns>  Deserialized named value list. Returns null if current node is not a named value list. </returns>
		private NamedValues DeserializeNamedValues()
		{
			if (!IsNamedValues())
			{
				return null;
			}
			string name;
			if (myXmlReader.IsEmptyElement)
			{
				name = myXmlReader.Name;
				myXmlReader.Read();
				return new NamedValues(name);
			}
			int depth;
			if (!BeginReadBlock(out name, out depth))
			{
				return null;
			}

			object[] vals;
			string[] names;
			Type[] types;
			NamedValues nvs;
			if (!DeserializeNodes(out vals, out names, out types))
			{
				nvs = null;
			}
			else
			{
				nvs = new NamedValues(name);
				for(int i = 0; i < vals.Length; i++)
				{
					nvs.Add(names[i], vals[i]);
				}
			}
			
			EndReadBlock(depth);
			return nvs;
		}

		//...........................................................................

		/// <summary>
		/// Serialize an object graph into the current formatter.
		/// </summary>
		/// <param name="graph"> Object to serialize. </param>
		/// <param name="name">  Name of the item to serialize. </param>
		public void Serialize(object graph, string name)
		{
			Param.NotNull(name);
			Serialize(graph, name, false);
		}
		//...........................................................................

		/// <summary>
		/// Serialize an object graph into the current formatter.
		/// </summary>
		/// <param name="graph">       Object to serialize. </param>
		/// <param name="name">        Name of the item to serialize. </param>
		/// <param name="isNamedValue"> Indicate that the graph is a named value. For reading back using the base class. </param>
		private void Serialize(object graph, string name, bool isNamedValue)
		{
			Type t = graph == null ? null : graph.GetType();
			Serialize(graph, name, isNamedValue, t);
		}
		
		//...........................................................................

		/// <summary>
		/// Append the content of one serializaer to the end of the current one's content, without reconstructing any of the child hierarchy
		/// </summary>
		/// <param name="appendFrom"> Formatter holding the content to be appended </param>
		public void Append(HierarchicalXmlFormatter appendFrom)
		{
			Param.NotNull(appendFrom);
			AppendContentFrom(appendFrom);
		}
		//...........................................................................
		
		/// <summary>
		/// Begin a reading operation over a stream. The current operation on the same serializer (if any), is replaced.
		/// </summary>
		/// <param name="serializationStream"> Stream to read from </param>
		public void BeginRead(Stream serializationStream)
		{
			Param.NotNull(serializationStream);

			myXmlReaderStream = serializationStream;
			myXmlReader       = new XmlTextReader(myXmlReaderStream);
			myXmlReader.XmlResolver = null;
			myXmlReader.WhitespaceHandling = ourWhitespaceHandling;
			do
			{
				if (!myXmlReader.Read())
				{
					break;
				}
			} while ((myXmlReader.NodeType != XmlNodeType.Element) || (!myXmlReader.HasAttributes && !myXmlReader.IsEmptyElement));
		}

		//...........................................................................
		
		/// <summary>
		/// Begin a reading operation on a string. The current operation on the same serializer (if any), is replaced.
		/// </summary>
		/// <param name="serializationStream"> Stream to read from </param>
		private void BeginReadSegment(Stream serializationStream)
		{
			myXmlReaderStream = serializationStream;
			long startPos = serializationStream.Position;
			StreamReader reader = new StreamReader(serializationStream);
			myXmlReader = new XmlTextReader(reader);
			myXmlReader.XmlResolver = null;
			myXmlReader.WhitespaceHandling = ourWhitespaceHandling;
			
			reader.BaseStream.Seek(startPos, SeekOrigin.Begin);
			reader.DiscardBufferedData();
			do
			{
				if (!myXmlReader.Read())
				{
					break;
				}
			} while ((myXmlReader.NodeType != XmlNodeType.Element) || !myXmlReader.HasAttributes);
		}

		//...........................................................................

		/// <summary>
		/// Begin a reading operation on an XML string. The current operation on the same serializer (if any), is replaced.
		/// </summary>
		/// <param name="contentAsXml"> Xml text to read from </param>
		public void BeginRead(string contentAsXml)
		{
			Param.NotNull(contentAsXml);
			ContentAsXml = contentAsXml;
			BeginRead();
		}

		//...........................................................................
		
		/// <summary>
		/// Begin a read operation on a given string. The current operation on the same serializer (if any), is replaced.
		/// </summary>
		public void BeginRead()
		{
			MemoryStream serializationStream = new MemoryStream(mySavedMemBuffer);
			BeginRead(serializationStream);
		}
		//...........................................................................

		/// <summary>
		/// End an active read operation.
		/// </summary>
		public void EndRead()
		{
			myXmlReader.Close();
			myXmlReader = null;
			myXmlReaderStream = null;
		}

		//...........................................................................

		/// <summary>
		/// Deserialize current node in a document. 
		/// </summary>
		/// <param name="serializationStream"> Stream to read from. </param>
		/// <returns> Deserialized object (null on error conditions). </returns>
		public override object Deserialize(Stream serializationStream)
		{
			Param.NotNull(serializationStream);

			bool useCurrent         =      (myXmlReader != null) 
									   &&  (myXmlReaderStream == serializationStream);
			
			if (useCurrent)
			{
				return Deserialize();
			}
			
			string xml  = XmlNodeExtractor.ExtractXmlNodeAsString(serializationStream);
			if (xml == null)
			{
				return null;
			}
			
			HierarchicalXmlFormatter formatter = new HierarchicalXmlFormatter();

			formatter.Binder           = Binder;
			formatter.Context          = Context;
			formatter.SurrogateSelector= SurrogateSelector;

			formatter.BeginRead(xml);
			object obj = formatter.Deserialize();
			formatter.EndRead();
			
			return obj;
		}

		//...........................................................................

		/// <summary>
		/// Deserialize current element with an open serializer.
		/// </summary>
		/// <returns> Deserialized object (null on error conditions). </returns>
		public object Deserialize()
		{
			if (myXmlReader.NodeType != XmlNodeType.Element)
			{
				return null;
			}
			myParentStack.Clear();
			if (IsNamedValue())
			{
				return DeserializeNamedValue();
			}
			if (IsNamedValues())
			{
				return DeserializeNamedValues();
			}
			object val;
			string name;
			Type t;
			if (!DeserializeNode(out val, out name, out t))
			{
				return null;
			}
			return val;
		}

		//...........................................................................

		/// <summary>
		/// Deserialize a node and its children.
		/// </summary>
		/// <param name="val">  A variable to receive the deserialized object in case of successfull completion (may be garbage in case of failure). </param>
		/// <param name="name"> A variable to receive the deserialized name of the object in case of successfull completion (may be garbage in case of failure). </param>
		/// <param name="t">    A variable to receive the deserialized type of the object in case of successfull completion (may be garbage in case of failure). </param>
		/// <returns> True in case of successfull completion (val is the deserialized object in this case), false in case of failure. </returns>
		public bool DeserializeNode(out object val, out string name, out Type t)
		{
			
			int            depth               = myXmlReader.Depth;
			val = null;
			name = null;
			t = null;

			if (IsInnerNamedValuesNode)
			{
				NamedValues nvs = DeserializeNamedValues();
				if (nvs == null)
				{
					return false;
				}
				val      = nvs;
				name     = nvs.Name;
				t        = nvs.GetType();
				return true;
			}
			if (IsInnerBlockNode)
			{
				t = GetType();
				HierarchicalXmlFormatter fmt;
				ExtractFormatter(out fmt, out name);
				val = fmt;
				return true;
			}
			
			string	typeName			= myXmlReader.GetAttribute("type");
			string	assemblyName		= myXmlReader.GetAttribute("assembly");
			
			string	parentOffset		= myXmlReader.GetAttribute("parentOffset");
			string	notNullAttr			= myXmlReader.GetAttribute("notNull");
			
			bool	isList				= myXmlReader.GetAttribute("list")		!= null;
			bool	isDictionary		= myXmlReader.GetAttribute("dictionary")!= null;
			
			name                        = myXmlReader.Name;

			if (parentOffset != null)
			{
				int offsetToParent = int.Parse(parentOffset, CultureInfo.InvariantCulture);
				int parentDepth    = myParentStack.Count - offsetToParent;
				val = myParentStack[parentDepth];
				myXmlReader.Read();
				return true;
			}
			
			if ((typeName == null) && myXmlReader.IsEmptyElement)
			{
				SkipNodeWithDepth(depth);
				return true;
			}

			t = BindToType(assemblyName, typeName);

			if (t == null)
			{
				SkipNodeWithDepth(depth);
				return false;
			}
			
			// IList serialized objects
			if (isList)
			{
				val = DeserializeIList(t);
				return val != null;
			}
			
			// IDictionary serialized objects
			if (isDictionary)
			{
				val = DeserializeIDictionary(t);
				return val != null;
			}

			//empty shell for delegate types
			if (t.IsSubclassOf(typeof(System.Delegate)))
			{
				SkipNodeWithDepth(depth);
				return true;
			}
			
			// empty elements / not-to-serialize elements / missing types
			if (myXmlReader.IsEmptyElement)
			{
				if (notNullAttr != null)
				{
					if (t == typeof(string))
					{
						val = "";
					}
					else if (t.GetInterface("ISerializable") != null)
					{
						val      = CreateEmptyInstanceOf(t);
						if (!PopulateFields(val, t, new object[]{}, new string[]{}, new Type[]{}))
						{
							val = null;
						}
					}
					else if (t.IsArray)
					{
						return DeserializeArray(out val, t);
					}
				}
				myXmlReader.Read();
				return true;
			}

			if (t.IsArray)
			{
				return DeserializeArray(out val, t);
			}
			
			myXmlReader.WhitespaceHandling = WhitespaceHandling.All;
			myXmlReader.Read();
			myXmlReader.WhitespaceHandling = ourWhitespaceHandling;
			string preceedingWhite;
			if (myXmlReader.NodeType == XmlNodeType.Whitespace)
			{
				preceedingWhite = myXmlReader.Value;
				myXmlReader.Read();
			}
			else
			{
				preceedingWhite = "";
			}
			
			
			// leaf items
			if (myXmlReader.NodeType == XmlNodeType.EndElement)
			{
				string trimmedStr = (preceedingWhite);
				val = Parse(t, trimmedStr);
				myXmlReader.Read();
				return true;
			}

			// leaf items
			if (myXmlReader.NodeType == XmlNodeType.Text)
			{
				string valueStr = myXmlReader.Value;
				val = Parse(t, valueStr);
				myXmlReader.Read();
				myXmlReader.Read();
				return true;
			}

// regular items

			if (myXmlReader.NodeType == XmlNodeType.Element)
			{
				val = CreateEmptyInstanceOf(t);
				if (val == null)
				{
					SkipNodeWithDepth(depth);
					return false;
				}
				myParentStack.Add(val);
	            object[] fldVals;
	            string[] fldNames;
	            Type[]   fldTypes;

				bool success = DeserializeNodes(out fldVals, out fldNames, out fldTypes);
				myParentStack.RemoveAt(myParentStack.Count - 1);
				SkipNodeWithDepth(depth);

				if (!success)
				{
					return false;
				}

				if (!PopulateFields(val, t, fldVals, fldNames, fldTypes))
				{
					return false;
				}

				IDeserializationCallback cb = val as IDeserializationCallback;
				if (cb != null)
				{
					cb.OnDeserialization(this);
				}
				return true;
			}
			return false;
		}

		//...........................................................................

		/// <summary>
		/// Skip the current node.
		/// </summary>
		public void SkipNode()
		{
			SkipNodeWithDepth(myXmlReader.Depth);
		}

		//...........................................................................

		/// <summary>
		/// Skip the current node.
		/// </summary>
		/// <param name="nodeDepth"> Depth of current node. </param>
		private void SkipNodeWithDepth(int nodeDepth)
		{
			if ((myXmlReader.Depth == nodeDepth) && (myXmlReader.NodeType == XmlNodeType.Element))
			{
				myXmlReader.Read();
			}
			while (myXmlReader.Depth > nodeDepth)
			{
				myXmlReader.Read();
			}
			if ((myXmlReader.Depth == nodeDepth) && (myXmlReader.NodeType == XmlNodeType.EndElement))
			{
				myXmlReader.Read();
			}
		}
		
		//...........................................................................

		/// <summary>
		/// Deserialize all current the nodes siblings
		/// </summary>
		/// <returns> Deserialized vakyes </returns>
		public object[] DeserializeNodes()
		{
			object[] vals;
			string[] names;
			Type[]   types;
			DeserializeNodes(out vals, out names, out types);
			return vals;
		}

		//...........................................................................

		/// <summary>
		/// Deserialize all current the nodes siblings
		/// </summary>
		/// <param name="vals">  A variable to receive the deserialized objects in case of successfull completion (may be garbage in case of failure). </param>
		/// <param name="names"> A variable to receive the deserialized names of the objects in case of successfull completion (may be garbage in case of failure). </param>
		/// <param name="types"> A variable to receive the deserialized types of the objects in case of successfull completion (may be garbage in case of failure). </param>
		/// <returns> True in case of successfull completion (val is the deserialized objects in this case), false in case of failure. </returns>
		public bool DeserializeNodes(out object[] vals, out string[] names, out Type[] types)
		{
			bool success = true;
			vals = null;
			names = null;
			types = null;
            ArrayList valsList  = new ArrayList();
            ArrayList namesList = new ArrayList();
            ArrayList typesList = new ArrayList();

            while (myXmlReader.NodeType == XmlNodeType.Element)
            {
				object val;
				string name;
				Type t;
				if (!DeserializeNode(out val, out name, out t))
				{
					success = false;
				}
				valsList.Add(val);
				namesList.Add(name);
				typesList.Add(t);
			}
			vals	= valsList.ToArray();
			names	= (string[])namesList.ToArray(typeof(string));
			types	= (Type[])typesList.ToArray(typeof(Type));

			return success;
		}

		//...........................................................................

		/// <summary>
		/// Extract an unopened formatter from an existing one. 
		/// </summary>
		/// <param name="formatter"> Extracted formatter (null on error conditions). </param>
		/// <param name="name">      Name of the children formatter if extracted (null on error conditions). </param>
		/// <returns> True on success, false on failure. </returns>
		public bool ExtractFormatter(out HierarchicalXmlFormatter formatter, out string name)
		{			
			if (!IsInnerBlockNode)
			{
				formatter = null;
				name = null;
				return false;
			}
			name = myXmlReader.Name;
			formatter = new HierarchicalXmlFormatter();
			formatter.BeginWrite();
			formatter.myXmlWriter.WriteRaw(CurrentBlockAsXml);
			formatter.RootName = name;
			formatter.EndWrite();
			return true;
		}

		//...........................................................................

		/// <summary>
		/// Extract an unopened formatter from an existing one.
		/// </summary>
		/// <returns> Extracted formatter (null on error conditions). </returns>
		public HierarchicalXmlFormatter ExtractFormatter()
		{
			HierarchicalXmlFormatter appendFrom;
			string name;
			ExtractFormatter(out appendFrom, out name);
			return appendFrom;
		}
		
		//...........................................................................
		
		/// <summary>
		/// Retrieve the current node as xml.
		/// </summary>
		public string CurrentNodeAsXml
		{
			get
			{
				return myXmlReader.ReadOuterXml();
			}
		}

		//...........................................................................
		
		/// <summary>
		/// Retrieve the current node as xml.
		/// </summary>
		public string CurrentBlockAsXml
		{
			get
			{
				return myXmlReader.ReadInnerXml();
			}
		}

		//...........................................................................

		/// <summary>
		/// Get and set the content as xml
		/// </summary>
		public string ContentAsXml
		{
			get
			{
				if (mySavedMemBuffer == null)
				{
					return "";
				}
				return DecodeString(mySavedMemBuffer);
			}
			set
			{
				Param.NotNull(value);
				string xmlContent = value;
				mySavedMemBuffer = EncodeString(xmlContent);
			}
		}

		//...........................................................................

		/// <summary>
		/// Peek the name of the current node in the stream, if current node points to an element. Otherwise, return null.
		/// </summary>
		/// <returns>  Returns the name of the current node in the stream, if current node points to an element. Otherwise, return null. </returns>
		public string PeekNodeName()
		{
			if (!IsElementNode)
			{
				return null;
			}
			return myXmlReader.Name;
		}

		//...........................................................................

		/// <summary>
		/// Determine if the next node is an element to be deserialized, and its name
		/// </summary>
		/// <param name="nodeName">  Expected node name </param>
		/// <returns>  True in case the next node is an element with the specified name, and false otherwise. </returns>
		[ParametersChecked]
		public bool IsNextNodeName(string nodeName)
		{
			return PeekNodeName() == nodeName;
		}

		//...........................................................................

		/// <summary>
		/// Append the current node from an existint formatter to the end of the current one's content, 
		/// </summary>
		/// <param name="appendFrom"> Formatter holding node to be appended </param>
		/// <returns> True in case of a node copy. False if there are no more elements to extract. </returns>
		private bool AppendCurrentNodeFrom(HierarchicalXmlFormatter appendFrom)
		{
			if (!appendFrom.IsElementNode)
			{
				return false;
			}

			myXmlWriter.WriteNode(appendFrom.myXmlReader, true);
			return true;
		}

		//...........................................................................

		/// <summary>
		/// Append the content of one formatter to the end of the current one's content, without reconstructing any of the child hierarchy
		/// </summary>
		/// <param name="appendFrom"> Formatter holding the content </param>
		private void AppendContentFrom(HierarchicalXmlFormatter appendFrom)
		{
			appendFrom.BeginRead();
			while(AppendCurrentNodeFrom(appendFrom));
			appendFrom.EndRead();
		}

		//...........................................................................

		/// <summary>
		/// Open a block in the writing formatter
		/// </summary>
		/// <param name="blockName"> Name of block to open </param>
		public void BeginWriteBlock(string blockName)
		{
			Param.NotNull(blockName);
			myXmlWriter.WriteStartElement(blockName);
			myXmlWriter.WriteAttributeString("innerBlock", "true");
		}

		//...........................................................................

		/// <summary>
		/// Close the most recent block in the writing formatter
		/// </summary>
		public void EndWriteBlock()
		{
			myXmlWriter.WriteEndElement();
		}

		//...........................................................................

		/// <summary>
		/// Get blocks being read
		/// </summary>
		/// <returns> Deepest active block, or -1 if no blocks are active </returns>
		private int PeekCurrentReadBlockDepth()
		{
			if (myReadBlockStack.Count == 0)
			{
				return -1;
			}
			return (int)myReadBlockStack.Peek();
		}

		//...........................................................................

		/// <summary>
		/// Open a block in the reading formatter
		/// </summary>
		/// <param name="name">  Receives name of block name if opening succeeds, or null on failure </param>
		/// <param name="depth"> Receives the block's depth value if opening succeeds, or -1 on failure </param>
		/// <returns> True on success otherwise false (eof) </returns>
		public bool BeginReadBlock(out string name, out int depth)
		{
			if (!IsInnerBlockNode)
			{
				name  = null;
				depth = -1;
				return false;
			}
			name  = myXmlReader.Name;
			depth = myXmlReader.Depth;
			myReadBlockStack.Push(depth);
			if (!myXmlReader.IsEmptyElement)
			{
				myXmlReader.Read();
			}
			return true;
		}

        //...........................................................................

        /// <summary>
        /// Open a block in the reading formatter
        /// </summary>
        /// <returns> True on success otherwise false (eof) </returns>        
        public int BeginReadBlock() {
            string name;
            int    result;
                        
            if (!BeginReadBlock(out name, out result)) {
                return -1;
            }

            return result;
        }        
//...........................................................................

		/// <summary>
		/// Close the most recent active block
		/// </summary>
		/// <returns> True on success, false if there are no open block </returns>
		public bool EndReadBlock()
		{
			int blockDepth = PeekCurrentReadBlockDepth();
			if (blockDepth >= 0)
			{
				SkipNodeWithDepth(blockDepth);
				myReadBlockStack.Pop();
				return true;
			}
			return false;
		}

		//...........................................................................

		/// <summary>
		/// Close all active blocks with a depth equal or greater than a given depth
		/// </summary>
		public void EndReadBlock(int depth)
		{
			while (PeekCurrentReadBlockDepth() >= depth)
			{
				EndReadBlock();
			}
		}
				
		//...........................................................................

		/// <summary>
		/// Insert the content current the content of a formatter in an inner block
		/// </summary>
		/// <param name="appendFrom"> Formatter supplying the data </param>
		/// <param name="name">       Name of the block </param>
		private void InsertContentFrom(HierarchicalXmlFormatter appendFrom, string name)
		{
			BeginWriteBlock(name);
			AppendContentFrom(appendFrom);
			EndWriteBlock();
		}

		//...........................................................................

		/// <summary>
		/// Determine if the current node is an element
		/// </summary>
		private bool IsElementNode
		{
			get
			{
				return (myXmlReader.NodeType == XmlNodeType.Element);
			}
		}

		//...........................................................................

		/// <summary>
		/// Determine if the current node is an inner block (or a named values) element
		/// </summary>
		private bool IsInnerBlockNode
		{
			get
			{
				if (!IsElementNode)
				{
					return false;
				}
				string attrVal			= myXmlReader.GetAttribute("innerBlock");
				bool isInnerBlockNode	= attrVal		!= null;
				string listVal			= myXmlReader.GetAttribute("namedList");
				bool isInnerListNode	= listVal		!= null;
				return isInnerBlockNode || isInnerListNode;
			}
		}

		//...........................................................................

		/// <summary>
		/// Determine if the current node is an inner block (or a named values) element
		/// </summary>
		private bool IsInnerNamedValuesNode
		{
			get
			{
				if (!IsElementNode)
				{
					return false;
				}
				string attrVal          = myXmlReader.GetAttribute("namedList");
				bool isInnerListNode    = attrVal != null;
				return isInnerListNode;
			}
		}

		//...........................................................................

		/// <summary>
		/// Check is a element item name is valid for serializations.
		/// </summary>
		/// <param name="name"> Element item name to check. </param>
		/// <returns> True if valid, false otherwise. </returns>
		private bool checkItemName(string name)
		{
			
			if (name == null)
			{
				return false;
			}
			
			if (name.Length == 0)
			{
				return false;
			}
			
			if (name.IndexOf(' ')  >= 0)
			{
				return false;
			}
			
			return true;
		}
		//...........................................................................

		/// <summary>
		/// Serialize an object graph into the current formatter.
		/// </summary>
		/// <param name="graph">       Object to serialize. </param>
		/// <param name="name">        Name of the item to serialize. </param>
		/// <param name="isNamedValue"> Indicate that the graph is a named value. For reading back using the base class. </param>
		/// <param name="t">           Type of object to serialize. </param>
		private void Serialize(object graph, string name, bool isNamedValue, Type t)
		{
			numSerializedObjects++;
			
			if (graph == null)
			{
				EmitNullItem(name, isNamedValue);
			    return;
			}

			if (myParentStack.Contains(graph))
			{
				int parentIndex = myParentStack.IndexOf(graph);
				int offsetToParent = myParentStack.Count - parentIndex;
				EmitParentReference(name, isNamedValue, offsetToParent);
				return;
			}
		    
		    myParentStack.Add(graph);
		    
		    if (t == typeof(NamedValues))
		    {
		    	SerializeNamedValues(graph as NamedValues);
		    }
			else if (t == GetType())
			{
				InsertContentFrom(graph as HierarchicalXmlFormatter, name);
			}
			else if (t.IsSubclassOf(typeof(System.Delegate)))
			{
				EmitNullItem(name, isNamedValue);
			}
			else if (TypeHasAttribute(t, typeof(SerializeAsIList)))
			{
				EmitIList(graph as IList, name, isNamedValue, t);
			}
			else if (TypeHasAttribute(t, typeof(SerializeAsIDictionary)))
			{
				EmitIDictionary(graph as IDictionary, name, isNamedValue, t);
			}
			else if (HasSurrogate(t))
			{
				EmitItemUsingSurrogate(graph, name, isNamedValue, t);
			}
			else if (graph is ISerializable)
			{
				EmitISerializable(graph, name, isNamedValue, t);
			}
			else 
			switch(GetTypeAction(t))
			{
				case ESerializationAction.Skip:
					break;
				case ESerializationAction.Emit:
					EmitItem(graph, name, isNamedValue, t);
					break;
				case ESerializationAction.WalkIn:
					EmitWalkIntoItem(graph, name, isNamedValue, t);
					break;
			}
		    myParentStack.RemoveAt(myParentStack.Count - 1);
		}

		//...........................................................................

		/// <summary>
		/// Format <c>null</c> items
		/// </summary>
		private void EmitNullItem
		(	string name,
			bool   isNamedValue
		)
		{
			WriteItemStart(name, isNamedValue, null);
			WriteItemEnd();
		}
		//...........................................................................

		/// <summary>
		/// Format <c>null</c> items
		/// </summary>
		private void EmitParentReference
		(	string name,
			bool   isNamedValue,
			int    offsetToParent
		)
		{
			WriteItemStart(name, isNamedValue, null);
			myXmlWriter.WriteAttributeString("parentOffset", offsetToParent.ToString());
			WriteItemEnd();
		}

		//...........................................................................

		/// <summary>
		/// Emit serialization data of children items 
		/// </summary>
		/// <param name="info"> Serialization info. </param>
		private void EmitSerializationInfo(SerializationInfo info)
		{
			if (info.MemberCount == 0)
			{
				myXmlWriter.WriteAttributeString("notNull", "true");
				return;
			}
			SerializationInfoEnumerator iter = info.GetEnumerator();
			iter.Reset();
			while (iter.MoveNext())
			{
				SerializationEntry entry = iter.Current;
				Serialize(entry.Value, entry.Name);
			}
		}

		//...........................................................................

		/// <summary>
		/// Emit items using a registered surrogate
		/// </summary>
		private void EmitItemUsingSurrogate
		(	object item,
			string name,
			bool isNamedValue,
			Type t
		)
		{
			WriteItemStart(name, isNamedValue, t);
			ISurrogateSelector selector;
			ISerializationSurrogate surogate;
			if(GetSurrogate(t, out selector, out surogate))
			{
				SerializationInfo info = new SerializationInfo(t, myFormatterConverter);
				surogate.GetObjectData(item, info, myContext);
				EmitSerializationInfo(info);
			}
			WriteItemEnd();
		}

		//...........................................................................

		/// <summary>
		/// Emit items as ISerializable
		/// </summary>
		private void EmitISerializable
		(	object item,
			string name,
			bool isNamedValue,
			Type t
		)
		{
			WriteItemStart(name, isNamedValue, t);
			ISerializable iSer = item as ISerializable;
			SerializationInfo info = new SerializationInfo(t, myFormatterConverter);
			iSer.GetObjectData(info, myContext);
			EmitSerializationInfo(info);
			WriteItemEnd();
		}
		//...........................................................................

		/// <summary>
		/// Emit any IL
		/// </summary>
		private void EmitIList
		(	IList list, 
			string name, 
			bool isNamedValue, 
			Type t
		)
		{
			WriteItemStart(name, isNamedValue, t);
			myXmlWriter.WriteAttributeString("list", "true");
			foreach (object item in list)
			{
				Serialize(item);
			}
			WriteItemEnd();
		}
		//...........................................................................

		/// <summary>
		/// Populate a formatted IL
		/// </summary>
		private void PopulateIList
		(	IList list
		)
		{
			if (myXmlReader.IsEmptyElement)
			{
				myXmlReader.Read();
				return;
			}
			myXmlReader.Read();
			object[] values = DeserializeNodes();
			MethodInfo methodInfo = list.GetType().GetMethod("Add", new Type[]{typeof(object)});
			if (methodInfo != null)
			{
				foreach (object val in values)
				{
					methodInfo.Invoke(list, new object[]{val});
				}
			}
			myXmlReader.Read();
		}

		//...........................................................................

		/// <summary>
		/// Deserialize an <c>IList</c> to a new object
		/// </summary>
		/// <param name="t"> Type to deserialize into. </param>
		/// <returns>  Deserialized array. </returns>
		private IList DeserializeIList(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(Type.EmptyTypes);
			object obj = ctor.Invoke(null);
			IList list = obj as IList;
			PopulateIList(list);
			return list;
		}

		//...........................................................................

		/// <summary>
		/// Emit any ID
		/// </summary>
		private void EmitIDictionary
		(	IDictionary dict, 
			string name, 
			bool isNamedValue, 
			Type t
		)
		{
			WriteItemStart(name, isNamedValue, t);
			myXmlWriter.WriteAttributeString("dictionary", "true");
			foreach (DictionaryEntry item in dict)
			{
				Serialize(item);
			}
			WriteItemEnd();
		}
		//...........................................................................

		/// <summary>
		/// Populate a formatted ID
		/// </summary>
		private void PopulateIDictionary
		(	IDictionary dict
		)
		{
			if (myXmlReader.IsEmptyElement)
			{
				myXmlReader.Read();
				return;
			}
			myXmlReader.Read();
			object[] values = DeserializeNodes();
			MethodInfo methodInfo = dict.GetType().GetMethod("Add", new Type[]{typeof(object), typeof(object)});
			if (methodInfo != null)
			{
				foreach (object val in values)
				{
					DictionaryEntry de = (DictionaryEntry)val;
					methodInfo.Invoke(dict, new object[]{de.Key, de.Value});
				}
			}
			myXmlReader.Read();
		}

		//...........................................................................

		/// <summary>
		/// Deserialize an <c>IDictionary</c> to a new object
		/// </summary>
		/// <param name="t"> Type to deserialize into. </param>
		/// <returns>  Deserialized array. </returns>
		private IDictionary DeserializeIDictionary(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(Type.EmptyTypes);
			object obj = ctor.Invoke(null);
			IDictionary dict = obj as IDictionary;
			PopulateIDictionary(dict);
			return dict;
		}


		//...........................................................................
		/// <summary>
		/// Emit leaf items (value objects). Assumes the serializer has the correct type check. Can handle null items (produces empty nodes)
		/// </summary>
		private void EmitItem
		(	object	item,
			string name, 
			bool isNamedValue, 
			Type t
		)
		{
			if ((t != null) && (t.IsArray))
			{
				EmitArray(item, name, isNamedValue, t);
				return;
			}
			if (t == typeof(Color))
			{
				WriteItemStart(name, isNamedValue, t);
				WriteItemValue(((Color)item).ToArgb().ToString("x", CultureInfo.InvariantCulture));
				WriteItemEnd();
				return;
			}
			WriteItemStart(name, isNamedValue, t);
			if (item != null)
			{
				if (item is IFormattable)
				{
					WriteItemValue(((IFormattable)item).ToString(null, CultureInfo.InvariantCulture));
				}
				else
				{
					WriteItemValue(item.ToString());
				}
			}

			WriteItemEnd();
		}

		//...........................................................................
		
		/// <summary>
		/// Check whether there are any elements in an array
		/// </summary>
		/// <param name="lowerBound"> Array's rank lower bounds. </param>
		/// <param name="upperBound"> Array's rank upper bounds. </param>
		/// <param name="indexArray"> A variable to receive index values if first index is available (garbage otherwise). </param>
		/// <returns>  True if there is a first index, false otherwise. </returns>
		bool getFirstIndexArray(int[] lowerBound, int[] upperBound, out int[] indexArray)
		{
			for (int i = 0; i < lowerBound.Length; i++)
			{
				if (lowerBound[i] > upperBound[i])
				{
					indexArray = null;
					return false;
				}
			}
			indexArray = (int[])lowerBound.Clone();
			return true;
		}

		//...........................................................................

		/// <summary>
		/// Get the next element inan array
		/// </summary>
		/// <param name="lowerBound"> Array's rank lower bounds. </param>
		/// <param name="upperBound"> Array's rank upper bounds. </param>
		/// <param name="indexArray"> an array of indices pointing to the current element, if exists (will get modified). </param>
		bool getNextIndexArray(int[] lowerBound, int[] upperBound, ref int[] indexArray)
		{
			for (int i = lowerBound.Length - 1; i >= 0; i--)
			{
				if (++indexArray[i] <= upperBound[i])
				{
					return true;
				}
				indexArray[i] = lowerBound[i];
			}
			return false;
		}

		//...........................................................................

		/// <summary>
		/// Emit array items. Can only handle arrays and array items, with no null items.
		/// </summary>
		private void EmitArray
		(	object item, 
			string name, 
			bool isNamedValue, 
			Type arrType
		)
		{
			WriteItemStart(name, isNamedValue, arrType);
			Array array = item as Array;
			if (array.Rank != 1)
			{
				myXmlWriter.WriteAttributeString("rank", array.Rank.ToString());
			}
			int[] lowerBound		= new int[array.Rank];
			int[] upperBound		= new int[array.Rank];
			for(int j = 0; j < array.Rank; j++)
			{
				lowerBound[j] =	array.GetLowerBound(j);
				upperBound[j] =	array.GetUpperBound(j);
				
				string suffix0           = (array.Rank == 1) ? "" : "_" + j;
				if (lowerBound[j] != 0)
				{
					myXmlWriter.WriteAttributeString("lb" + suffix0, lowerBound[j].ToString(CultureInfo.InvariantCulture));
				}
				myXmlWriter.WriteAttributeString("ub" + suffix0, upperBound[j].ToString(CultureInfo.InvariantCulture));
			}

			Type elemType = arrType.GetElementType();
			int[] indexArray;
			
			// main loop to traverse multi-dim matrix
			
			bool foundAny = false;
			
			for
			(
				bool more = getFirstIndexArray(lowerBound, upperBound, out indexArray);
				more;
				more = getNextIndexArray(lowerBound, upperBound, ref indexArray)
			)
			{
				string extItemName = "item";
				foreach (int i in indexArray)
				{
					extItemName += "_" + i;
				}



				object child     = array.GetValue(indexArray);
				
				Type usedType    = (child == null) ? elemType : child.GetType();
				
				Serialize(child, extItemName, false, usedType);
				foundAny = true;
			}
			if (!foundAny)
			{
				myXmlWriter.WriteAttributeString("notNull", "true");
			}
			WriteItemEnd();
		}

		//...........................................................................

		/// <summary>
		/// Check our interpretation
		/// </summary>
		private bool shouldSkipField
		(	FieldInfo fld
		)
		{
			return fld.IsNotSerialized || fld.IsLiteral;
		}

		//...........................................................................

		/// <summary>
		/// Emit items using the reflection data
		/// </summary>
		private void EmitBaseFields
		(	object item,
			Type t,
			int baseLevel
		)
		{
			Type baseType = t.BaseType;
			if (baseType == null)
			{
				return;
			}
			EmitBaseFields(item, baseType, baseLevel + 1);
			FieldInfo[] fields		= GetSerializableFields(baseType);
			if (fields.Length != 0)
			{
				string extFldName = "";
				while(baseLevel-- > 0)
				{
					extFldName += "base.";
				}
				foreach (FieldInfo fld in fields)
				{
					if (shouldSkipField(fld))
					{
						continue;
					}
					object item2     = fld.GetValue(item);
					string extFldName2 = extFldName + fld.Name;

					Type usedType    = (item2 == null) ? fld.FieldType : item2.GetType();
					Serialize(item2, extFldName2, false, usedType);
				}
			}			
		}

		//...........................................................................
		/// <summary>
		/// Emit items using the reflection data
		/// </summary>
		private void EmitWalkIntoItem
		(	object item, 
			string name, 
			bool isNamedValue, 
			Type t
		)
		{
			WriteItemStart(name, isNamedValue, t);

			if (item != null)
			{
				EmitBaseFields(item, t, 1);
				FieldInfo[] fields		= GetSerializableFields(t);
				foreach (FieldInfo fld in fields)
				{
					if (shouldSkipField(fld))
					{
						continue;
					}
					object item2     = fld.GetValue(item);
					Type usedType    = (item2 == null) ? fld.FieldType : item2.GetType();
					string name2     = fld.Name;
					if ((item2 != null) && FieldHasAttribute(fld, typeof(SerializeAsIList)))
					{
						EmitIList(item2 as IList, name2, false, usedType);
					}
					else if ((item2 != null) && FieldHasAttribute(fld, typeof(SerializeAsIDictionary)))
					{
						EmitIDictionary(item2 as IDictionary, name2, false, usedType);
					}
					else
					{
						Serialize(item2, name2, false, usedType);
					}

				}
			}
			WriteItemEnd();
		}

		//...........................................................................

		/// <summary>
		/// Deserialize an array to a new object
		/// </summary>
		/// <param name="val"> A variable to receive the deserialized object in case of successfull completion (may be garbage in case of failure). </param>
		/// <param name="t">   Type to deserialize a memer of. </param>
		/// <returns> True in case of successfull completion (val is the deserialized object in this case), false in case of failure. </returns>
		private bool DeserializeArray(out object val, Type t)
		{
			int            depth               = myXmlReader.Depth;

			string rankStr = myXmlReader.GetAttribute("rank");
			int rank       = (rankStr != null) ? int.Parse(rankStr,CultureInfo.InvariantCulture) : 1;
			
			int[] lowerBound		= new int[rank];
			int[] upperBound		= new int[rank];
			int[] length		    = new int[rank];

			for(int j = 0; j < rank; j++)
			{
				string suffix0           = (rank == 1) ? "" : "_" + j;
				string lbName            = "lb" + suffix0;
				string ubName            = "ub" + suffix0;
				string lbStr             = myXmlReader.GetAttribute(lbName);
				lowerBound[j]            = (lbStr != null) ? int.Parse(lbStr, CultureInfo.InvariantCulture) : 0;
				string ubStr             = myXmlReader.GetAttribute(ubName);
				upperBound[j]            = int.Parse(ubStr,	 CultureInfo.InvariantCulture);
				
				length[j]                = upperBound[j] - lowerBound[j] + 1;
			}

			myXmlReader.Read();
			
			Type elemType                = t.GetElementType();
			Array array                  = Array.CreateInstance(elemType, length, lowerBound);
			
			if (array.Length == 0)
			{
				val = array;
				return true;
			}

			myParentStack.Add(array);

			int[] indexArray;
			for
			(
				bool more = getFirstIndexArray(lowerBound, upperBound, out indexArray);
				more;
				more = getNextIndexArray(lowerBound, upperBound, ref indexArray)
			)
			{
				object childVal;
				string childName;
				Type childType;
				if (!DeserializeNode(out childVal, out childName, out childType))
				{
					myParentStack.RemoveAt(myParentStack.Count - 1);
					val = null;
					SkipNodeWithDepth(depth);
					return false;
				}
				array.SetValue(childVal, indexArray);
			}
			
			myParentStack.RemoveAt(myParentStack.Count - 1);

			myXmlReader.Read();

			val = array;
			return true;
		}

		//...........................................................................

		/// <summary>
		/// Create a serialization info object from and array of values and their respective names, to be used with the <c>ISerialziable</c> constructor
		/// </summary>
		/// <param name="t"> Type of objects being passed to the constructor. </param>
		/// <param name="fldVals">  Deserialied values </param>
		/// <param name="fldNames">  Matching deserialization names </param>
		private SerializationInfo CreateSerializationInfo(Type t, object[] fldVals, string[] fldNames)
		{
			System.Runtime.Serialization.SerializationInfo siSimple = new System.Runtime.Serialization.SerializationInfo(t, myFormatterConverter);
			for (int i = 0; i < fldVals.Length; i++)
			{
				siSimple.AddValue(fldNames[i], fldVals[i]);
			}
			return siSimple;
		}

		//...........................................................................

		/// <summary>
		/// Populate an item's members with serialized sub-items, using names
		/// </summary>
		/// <param name="item"> Item to populate </param>
		/// <param name="itemType"> Type of the object being populated </param>
		/// <param name="names"> Target member names </param>
		/// <param name="values"> Target member values </param>
		bool GetMembers(object item, Type itemType, out string[] names, out object[] values)
		{
			MemberInfo[] members = FormatterServices.GetSerializableMembers(itemType);
			values = FormatterServices.GetObjectData(item, members);
				
			ArrayList curMemNames = new ArrayList();
			foreach (MemberInfo mi in members)
			{
				curMemNames.Add(mi.Name);
			}
			names = (string[])curMemNames.ToArray(typeof(string));

			return true;
		}

		//...........................................................................

		/// <summary>
		/// Populate an item's members with serialized sub-items, using names
		/// </summary>
		/// <param name="item"> Item to populate </param>
		/// <param name="itemType"> Type of the object being populated </param>
		/// <param name="names"> Target member names </param>
		/// <param name="values"> Target member values </param>
		bool PopulateMembers(object item, Type itemType, string[] names, string[] values)
		{
			ArrayList memberList = new ArrayList();

			foreach (string fldName in names)
			{
				MemberInfo[] members = itemType.GetMember(fldName);
				memberList.AddRange(members);
			}
				
			MemberInfo[] memArr  = (MemberInfo[])memberList.ToArray(typeof(MemberInfo));
			object       obj     = FormatterServices.PopulateObjectMembers(item, memArr, values);
			
			return obj != null;
		}

		//...........................................................................

		/// <summary>
		/// Populate an item's members with serialized sub-items, using Types and names
		/// </summary>
		/// <param name="item"> Item to populate </param>
		/// <param name="itemType"> Type of the object being populated </param>
		/// <param name="fldVals"> Serialized values </param>
		/// <param name="fldNames"> Matching serialized names </param>
		/// <param name="fldTypes"> Matching serialized types </param>
		bool PopulateMembers(	object item, Type itemType, object[] fldVals, string[] fldNames, 
								Type[] fldTypes)
		{
			ArrayList memberList = new ArrayList();

			foreach (string fldName in fldNames)
			{
				MemberInfo[] members = itemType.GetMember(fldName);
				memberList.AddRange(members);
			}
				
			MemberInfo[] memArr  = (MemberInfo[])memberList.ToArray(typeof(MemberInfo));
			object       obj     = FormatterServices.PopulateObjectMembers(item, memArr, fldVals);
			
			return obj != null;
		}

		//...........................................................................

		/// <summary>
		/// Populate an item's member with serialized sub-item
		/// </summary>
		/// <param name="item"> Item to populate </param>
		/// <param name="itemType"> Type of the object containing the item </param>
		/// <param name="fldVal"> Serialized value </param>
		/// <param name="fldName"> Maching serialized name </param>
		bool PopulateField(	object item, Type itemType, object fldValue, string fldName)
		{
			while (fldName.StartsWith("base."))
			{
				fldName = fldName.Substring(5);
				itemType = itemType.BaseType;
			}
				
			FieldInfo fieldInfo  = itemType.GetField(fldName, BindingFlags.DeclaredOnly | 
															 BindingFlags.Instance |
															 BindingFlags.Public | BindingFlags.NonPublic);
			if (fieldInfo == null)
			{
				return false;
			}
			fieldInfo.SetValue(item, fldValue);
			return true;
		}

		//...........................................................................

		/// <summary>
		/// Get the ISerializable constructor for a type or its closest ancestor
		/// </summary>
		private ConstructorInfo GetISerializableConstructor(Type t)
		{
			ConstructorInfo[] ctors;
			if (t.IsSubclassOf(typeof(System.Delegate)))
			{
				ctors = t.GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			}
			ctors = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (ConstructorInfo ctor in ctors)
			{
				ParameterInfo[] pmis = ctor.GetParameters();
				if	(
						(pmis.Length == 2) && 
						(pmis[0].ParameterType == typeof(SerializationInfo)) &&
						(pmis[1].ParameterType == typeof(StreamingContext))
					)
				{
					return ctor;
				}
			}
			
			Type parentType = t.BaseType;
			if (parentType != null)
			{
				return GetISerializableConstructor(parentType);
			}
			return null;
		}
		//...........................................................................

		/// <summary>
		/// Populate an item's member with serialized sub-item, using type information (faster)
		/// </summary>
		/// <param name="item"> Item to populate </param>
		/// <param name="itemType"> Type of the object containing the item </param>
		/// <param name="fldVal"> Serialized value </param>
		/// <param name="fldName"> Maching serialized name </param>
		/// <param name="fldType"> Matching serialized type </param>
		bool PopulateFields(object item, Type itemType, object[] fldVals, string[] fldNames, Type[] fldTypes)
		{

			if (HasSurrogate(itemType))
			{
				ISurrogateSelector selector;
				ISerializationSurrogate surrogate;
				if (!GetSurrogate(itemType, out selector, out surrogate))
				{
					return false;
				}
				SerializationInfo info = CreateSerializationInfo(itemType, fldVals, fldNames);
			    surrogate.SetObjectData(item, info, myContext, selector);
			}
			else if (item is ISerializable)
			{
				ConstructorInfo ctor = GetISerializableConstructor(item.GetType());
				if (ctor == null)
				{
					return false;
				}
				SerializationInfo info = CreateSerializationInfo(itemType, fldVals, fldNames);
				object[] ctorParams = new object[]{info, myContext};
				ctor.Invoke(item, ctorParams);
			}
			else
			{
				for (int i = 0; i < fldVals.Length; i++)
				{
					if (!PopulateField(item, itemType, fldVals[i], fldNames[i]))
					{
						return false;
					}
				}
			}
			return true;
		}

		//...........................................................................
		
		/// <summary>
		/// Bind type name and assembly to an actual type
		/// </summary>
		/// <param name="assemblyName"> Assembly name. </param>
		/// <param name="typeName">     Type name. </param>
		/// <returns> Coresponding type, or null if type could not be found. </returns>
		private Type BindToType(string assemblyName, string typeName)
		{
			if (myBinder != null)
			{
				if (typeName != null)
				{
					string asmName = (assemblyName == null) ? "" : assemblyName;
					Type t = myBinder.BindToType(asmName, typeName);
					if (t != null)
					{
						return t;
					}
				}
			}
			return TypeInfoCache.GetType(assemblyName, typeName);
		}

		//...........................................................................
		
		/// <summary>
		/// Create a new instance of a given type.
		/// </summary>
		/// <param name="t"> Type to create an instance of. </param>
		/// <returns> New instance of the type (without calling the default constructor). </returns>
		private object CreateEmptyInstanceOf(Type t)
		{
			return FormatterServices.GetUninitializedObject(t);
		}

		//...........................................................................

		/// <summary>
		/// Check if the serializer has a surrogate for this type
		/// </summary>
		/// <param name="t"> Type to check for a surrogate </param>
		/// <returns> True if a surrogate was found. </returns>
		private bool HasSurrogate(Type t)
		{
			ISurrogateSelector selector;
			ISerializationSurrogate surrogate;
			return GetSurrogate(t, out selector, out surrogate);
		}

		//...........................................................................

		/// <summary>
		/// Get a surrogate and selector for this type
		/// </summary>
		/// <param name="t"> Type to get the surrogate for </param>
		/// <param name="selector"> Outputs a selector, if a surrogate has been found </param>
		/// <param name="surrogate"> Outputs a surrogate, if found </param>
		/// <returns> True if a surrogate was found. </returns>
		private bool GetSurrogate(Type t, out ISurrogateSelector selector, out ISerializationSurrogate surrogate)
		{
			if (mySurrogateSelector != null)
			{
				surrogate = mySurrogateSelector.GetSurrogate(t, myContext, out selector);
				return surrogate != null;
			}
			selector  = null;
			surrogate = null;
			return false;
		}

		//...........................................................................
		/// <summary>
		/// Emit the starting section for an item tag
		/// </summary>
		/// <param name="name">        Name of the item. It has a small set of possible characters allowed for xml strings. </param>
		/// <param name="isNamedValue"> Indicate that the graph is a named value. For reading back using the base class. </param>
		/// <param name="t">           Type of item. </param>
		private void WriteItemStart(string name, bool isNamedValue, Type t)
		{
			string typeName = null;
			string assemblyName = null;
			if (t != null)
			{
				TypeInfoCache.GetNames(t, out assemblyName, out typeName);
			}
			WriteItemStart(name, isNamedValue, typeName, assemblyName);
		}

		//...........................................................................
		/// <summary>
		/// Emit the starting section for an item tag
		/// </summary>
		/// <param name="name">        Name of the item. It has a small set of possible characters allowed for xml strings. </param>
		/// <param name="isNamedValue"> Indicate that the graph is a named value. For reading back using the base class. </param>
		/// <param name="typeName">    Full name of the type. </param>
		/// <param name="assemblyName"> Name of assembly including the type description. </param>
		private void WriteItemStart
		(	string name, 
			bool isNamedValue, 
			string typeName, 
			string assemblyName
		)
		{
			myXmlWriter.WriteStartElement(name);
			if (isNamedValue)
			{
				myXmlWriter.WriteAttributeString("namedValue", "true");
			}
			if (typeName != null)
			{
				myXmlWriter.WriteAttributeString("type", typeName);
			}
			if (assemblyName != null)
			{
				myXmlWriter.WriteAttributeString("assembly", assemblyName);
			}
		}

		//...........................................................................
		
		/// <summary>
		/// Write a value as part of an appropriate item
		/// </summary>
		/// <param name="valueString">  String repesenting the value to be written. </param>
		private void WriteItemValue(string valueString)
		{
			if (valueString != null)
			{
				if (valueString.Length == 0)
				{
					myXmlWriter.WriteAttributeString("notNull", "true");
					return;
				}
				myXmlWriter.WriteString(valueString);
			}
		}

		//...........................................................................
		/// <summary>
		/// Emit the end section for an item tag
		/// </summary>
		private void WriteItemEnd()
		{
			myXmlWriter.WriteEndElement();
		}
					
		//...........................................................................
		/// <summary>
		/// Write a leaf item: one with no sub-items or attributes
		/// </summary>
		/// <param name="name">         Name of the item. It has a small set of possible characters allowed for xml strings. </param>
		/// <param name="valueString">  String repesenting the value to be written. </param>
		/// <param name="typeName">     Full name of the type. </param>
		/// <param name="assemblyName"> Name of assembly including the type description. </param>
		private void WriteLeafItem(string name, string valueString, string typeName, string assemblyName)
		{
			WriteItemStart(name, false, typeName, assemblyName);
			WriteItemValue(valueString);
			WriteItemEnd();
		}
		//...........................................................................
		/// <summary>
		/// Write a leaf item with the standard assembly, so the assembly name is redundant
		/// </summary>
		/// <param name="name">         Name of the item. It has a small set of possible characters allowed for xml strings. </param>
		/// <param name="valueString">  String repesenting the value to be written. </param>
		/// <param name="typeName">     Full name of the type. </param>
		private void WriteInternalTypeItem(string name,  string valueString, string typeName )
		{
			WriteLeafItem(name, valueString, typeName, null);
		}
				
		//...........................................................................

		/// <summary>
		/// Parse a leaf item string
		/// </summary>
		/// <param name="t"> Type of item to parse. </param>
		/// <param name="s"> String to parse. Might by null for integral primitives. </param>
		/// <returns> Parsed item. </returns>
		private object Parse(Type t, string s)
		{
			if (t == typeof(string))
			{
				return s;
			}
			if ((s == null) || (s.Length == 0))
			{
				return CreateEmptyInstanceOf(t);
			}
			if (t == typeof(Color))
			{
				return Color.FromArgb(int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			}
			if (t.IsEnum)
			{
				return StringToEnum.Convert(s, t);
			}
			if (t == typeof(double))
            {
			    double val;
			    if (!double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
			    {
			        val = double.NaN;
			    }
			    return val;
            }
			MethodInfo method = t.GetMethod("Parse", new Type[]{typeof(string), typeof(IFormatProvider)});
			if (method != null)
			{
				return method.Invoke(null, new object[]{s, CultureInfo.InvariantCulture});
			}
			method = t.GetMethod("Parse", new Type[]{typeof(string)});
			if (method != null)
			{
				return method.Invoke(null, new object[]{s});
			}
			throw new ArgumentException("Cannot parse value of type " + t.FullName);
		}
		//...........................................................................

		/// <summary>
		/// Retrieve the list of serializable fields
		/// </summary>
		/// <param name="t"> Type to retrieve fields for </param>
		private FieldInfo[] GetSerializableFields(Type t)
		{
			FieldInfo[] fields      = t.GetFields(
						BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return fields;
		}

		//...........................................................................
		/// <summary>
		/// Write a Boolean value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteBoolean(bool val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(bool).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a Byte value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteByte(byte val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(byte).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a Char value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteChar(char val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(char).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a DateTime value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteDateTime(DateTime val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(DateTime).Name);
		}
			
		//...........................................................................

		/// <summary>
		/// Write a Decimal value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteDecimal(decimal val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(decimal).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a Double value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteDouble(double val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(double).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a Int16 value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteInt16(short val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(short).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a Int32 value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteInt32(int val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(int).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a Int64 value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteInt64(long val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(long).Name);
		}

		//...........................................................................
		/// <summary>
		/// Write a UInt16 value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteUInt16(ushort val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(ushort).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a UInt32 value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteUInt32(uint val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(uint).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a UInt64 value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteUInt64(ulong val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(ulong).Name);
		}

		//...........................................................................
		
		/// <summary>
		/// Write a SByte value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteSByte(sbyte val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(sbyte).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a Single value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteSingle(float val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(CultureInfo.InvariantCulture), typeof(float).Name);
		}

		//...........................................................................

		/// <summary>
		/// Write a TimeSpan value as an item of its own
		/// </summary>
		/// <param name="val">  Value to write. </param>
		/// <param name="name"> Name of item. It has a small set of possible characters allowed for xml strings. </param>
		protected override void WriteTimeSpan(TimeSpan val, string name)
		{
			Param.NotNull(name);
			WriteInternalTypeItem(name, val.ToString(), typeof(TimeSpan).Name);
		}

		//...........................................................................

		/// <summary>
		/// This method is devoid of content
		/// </summary>
		[ParametersChecked]
		protected override void WriteArray(object obj, string name, Type memberType)
		{		
		}

		//...........................................................................

		/// <summary>
		/// This method is devoid of content
		/// </summary>
		[ParametersChecked]
		protected override void WriteValueType(object obj, string name, Type memberType)
		{		
		}

		//...........................................................................

		/// <summary>
		/// This method is devoid of content
		/// </summary>
		[ParametersChecked]
		protected override void WriteObjectRef(object obj, string name, Type memberType)
		{		
		}

		//...........................................................................

		/// <summary>
		/// This method is devoid of content
		/// </summary>
		[ParametersChecked]
		protected override void WriteMember(string memberName, object data)
		{		
		}

		private bool TypeHasAttribute(Type t, Type attrType)
		{
			object[] attributes = t.GetCustomAttributes(attrType, false);
			return attributes.Length != 0;
		}

		private bool FieldHasAttribute(FieldInfo fieldInfo, Type attrType)
		{
			object[] attributes = fieldInfo.GetCustomAttributes(attrType, false);
			return attributes.Length != 0;
		}

		private ESerializationAction GetTypeAction(Type t)
		{
			if (t == null)                      return ESerializationAction.Skip;
			// Type-dependent skips
			if (t == typeof(object))            return ESerializationAction.Skip;
			if (t.IsCOMObject)                  return ESerializationAction.Skip;
			// Type-dependent emits
			if (t.IsPrimitive)                  return ESerializationAction.Emit;
			if (t == typeof(string))            return ESerializationAction.Emit;
			if (t == typeof(Color))             return ESerializationAction.Emit;
			if (t.IsArray)                      return ESerializationAction.Emit;
			if (t.IsEnum)                       return ESerializationAction.Emit;
			return ESerializationAction.WalkIn;
		}

		private ESerializationAction GetFieldAction(FieldInfo fieldInfo)
		{
			if (fieldInfo.IsNotSerialized)      return ESerializationAction.Skip;
			if (FieldHasAttribute(fieldInfo, typeof(SerializeAsIList)))		return ESerializationAction.EmitIList;
			if (FieldHasAttribute(fieldInfo, typeof(SerializeAsIDictionary)))	return ESerializationAction.EmitIDictionary;
			return GetTypeAction(fieldInfo.FieldType);
			
		}

		/// <summary>
		/// Write directly to the formatter's output stream, the raw xml. Make sure the reading side does the corresponding
		/// XmlReader.ReadRaw() to be able to read back
		/// </summary>
		/// <param name="xml"> Xml to write
		/// </param>
		public void EmitRawXml(string xml)
		{
			Param.NotNull(xml);
			myXmlWriter.WriteRaw(xml);
		}
		
		/// <summary>
		/// Read a raw xml (as written with EmitRawXml) from the formatter's input stream. 
		/// </summary>
		/// <returns> The raw xml that was read </returns>
		public string ReadRawXml()
		{
			return myXmlReader.ReadOuterXml();
		}
		
		/// <summary>
		/// Fix xml content read from a stream. Removes any non-xml node preceeding the first xml element
		/// </summary>
		/// <param name="xmlContent"> Content to read. </param>
		/// <returns> Fixed content. </returns>
		private static string FixedXml(string xmlContent)
		{
			Param.NotNull(xmlContent);
			
			string xtr = xmlContent;
			if ((xtr != null) && (xtr.Length > 0))
			{
				int pos = 0;
				while ((xtr.Length > pos))
				{
					char ch = xtr[pos];
					if (char.IsWhiteSpace(ch))
					{
						// Consume white space.
						pos++;
					}
					else if (ch == '<')
					{
						// Found an xml element?
						break;
					}
					else
					{
						// Non-whitespace character not belonging to an xml element
						pos++;
					}
				}
				return xtr.Substring(pos);
			}
				
			return xtr;
		}
		
		/// <summary>
		/// Check if xml content begins with an element or xml declaration node.
		/// </summary>
		/// <param name="xmlContent"> Content to check. </param>
		/// <returns> True if xml content begins with an element or xml declaration node. </returns>
		private static bool QuickXmlCheck(string xmlContent)
		{	
			string xtr = xmlContent;
			if ((xtr != null) && (xtr.Length > 0))
			{
				int pos = 0;
				while ((xtr.Length > pos))
				{
					char ch = xtr[pos];
					if (char.IsWhiteSpace(ch))
					{
						// Consume white space.
						pos++;
					}
					else
					{
						if (ch == '<')
						{
							// Found an xml element?
							break; 
						}
						return false;
					}
				}
			}
				
			return true;
		}

		enum ESerializationAction
		{
			Skip,
			Emit,
			WalkIn,
			EmitIList,
			EmitIDictionary
		}

		private SerializationBinder		myBinder;
		private StreamingContext		myContext;
		private ISurrogateSelector		mySurrogateSelector;

		private XmlTextWriter			myXmlWriter;
		private bool					myInternalWriteStream = false;
		private long					mySavedMemBufferLength = 0;
		private byte[]					mySavedMemBuffer = null;

		private XmlTextReader			myXmlReader;
		private Stream					myXmlReaderStream = null;
		private readonly Stack			myReadBlockStack = new Stack();

		private readonly IFormatterConverter	myFormatterConverter = new FormatterConverter();
		
		private readonly ArrayList		myParentStack = new ArrayList();

		private static readonly Encoding ourEncoding			= new UTF8Encoding(false, true);
		private static readonly WhitespaceHandling ourWhitespaceHandling = WhitespaceHandling.None;
		private static readonly Formatting ourXmlFormatting     = Formatting.Indented;
		private static readonly int ourIndentation				= 0;
		
		private static long numSerializedObjects = 0;

    [Serializable]
    class SerializableTest {
      public int x = 2;
      public int y = 3;
    }
		static HierarchicalXmlFormatter()
		{
			Test();
		}

		static void Test()
		{
		}
	}
}
