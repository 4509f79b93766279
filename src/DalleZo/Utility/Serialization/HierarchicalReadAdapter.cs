using System;
using System.IO;
using System.Runtime.Serialization;
using CommonUtility;

namespace DalleZo.Utility.Serialization {
	/// <summary>
	/// Provides a means for deserializing objects in a hierarchical way with
	/// respect to their identifying XML node names.
	/// </summary>
	public class HierarchicalReadAdapter {
		private HierarchicalAdapter myAdapter;

		/// <summary>
		/// Initializes a new instance of <see cref="HierarchicalReadAdapter" />.
		/// </summary>
		/// <param name="formatter">The underlying base formatter.</param>
		/// <param name="stream">The stream to use for reads.</param>
		public HierarchicalReadAdapter(IFormatter formatter, Stream stream) {
			myAdapter = new HierarchicalAdapter(formatter, stream);
			// BeginRead runs in the constructor, so PeekNodeName and Deserialize can be called
			// straight away.
			myAdapter.BeginRead();
		}

		/// <summary>
		/// Flushes the stream reader to the underlying memory stream and releases all resources.
		/// </summary>
		public void Flush() {
			// EndRead is only reached through this call; call it once, after the last read.
			myAdapter.EndRead();
		}

		/// <summary>
		/// Gets the <see cref="HierarchicalXmlFormatter" /> that this
		/// instance uses.
		/// </summary>
		/// <value>The formatter that this instance uses.</value>
		public HierarchicalXmlFormatter Formatter {
			get { return myAdapter.Formatter; }
		}

		/// <summary>
		/// Gets the stream that this adapter is reading from.
		/// </summary>
		/// <value>The stream from which this adapter is reading.</value>
		public Stream ReadStream {
			get { return myAdapter.ReadStream; }
		}

		/// <summary>
		/// Returns the <see cref="String" />representing the name of the next
		/// XmlNode.
		/// </summary>
		/// <returns>The XML node name of the next node.</returns>
		public String PeekNodeName() {
			// Peeking leaves the position unchanged, so calling this repeatedly keeps returning
			// the same name until something is deserialized.
			return Formatter.PeekNodeName();
		}

		/// <summary>
		/// Deserializes an object from the next XmlNode in the document.
		/// </summary>
		/// <returns>The deserialized object.</returns>
		public object Deserialize() {
			return Formatter.Deserialize();
		}

		/// <summary>
		/// Deserializes an object from the next XmlNode in the document only
		/// if it is of the specified name.
		/// </summary>
		/// <param name="nodeName">The XML node at which to deserialize.</param>
		/// <param name="defaultValue">The value to return if the node isn't found.</param>
		/// <returns>The object at the next XmlNode or defaultValue if the node name doesn't match.</returns>
		/// <exception cref="ArgumentNullException">Thrown if nodeName is null.</exception>
		public Object DeserializeIfNodeName(String nodeName, Object defaultValue) {
			Param.NotNull(nodeName);

			// The comparison is ordinal and case-sensitive. On a mismatch nothing is consumed, so
			// an optional node that was never written can be skipped and the following reads still
			// line up.
			if (Formatter.PeekNodeName() == nodeName) {
				return Deserialize();
			}
			// The caller's default is returned as given, even when it is null.
			return defaultValue;
		}
	} // HierarchicalReadAdapter
} // Serialization
