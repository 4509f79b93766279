using System;
using System.IO;
using System.Runtime.Serialization;
using CommonUtility;

namespace DalleZo.Utility.Serialization {
	/// <summary>
	/// Provides a means for serializing objects in a hierarchical way with
	/// respect to their identifying XML node names. Objects serialized with
	/// this class can only be read back in with a HierarchicalReadAdapter.
	/// </summary>
	public class HierarchicalWriteAdapter {
		private HierarchicalAdapter myAdapter;

		/// <summary>
		/// Initializes a new instance of <see cref="HierarchicalWriteAdapter" />.
		/// </summary>
		/// <param name="formatter">The underlying base formatter.</param>
		/// <param name="stream">The stream to use for writes.</param>
		public HierarchicalWriteAdapter(IFormatter formatter, Stream stream) {
			myAdapter = new HierarchicalAdapter(formatter, stream);
			// BeginWrite runs in the constructor, so the adapter is ready for Serialize as soon as
			// it exists and callers never start a write session themselves.
			myAdapter.BeginWrite();
		}

		/// <summary>
		/// Flushes the stream writer to the underlying memory stream and
		/// releases all resources.
		/// </summary>
		public void Flush() {
			// Call this once after the last Serialize; EndWrite is what finishes the write
			// session, so skipping it can leave the stream incomplete.
			myAdapter.EndWrite();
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
		/// Gets the stream that this adapter is writing to.
		/// </summary>
		/// <value>The stream to which this adapter is writing.</value>
		public Stream WriteStream {
			get { return myAdapter.WriteStream; }
		}

		/// <summary>
		/// Serializes the specified object to an XML node of the given name.
		/// If a node of that name already exists, it will be appended to an
		/// array of that node's siblings.
		/// </summary>
		/// <param name="graph">The object to serialize.</param>
		/// <param name="xmlTag">The XML node name at which to serialize.</param>
		/// <exception cref="ArgumentNullException">Thrown if graph or xmlTag is null.</exception>
		public void Serialize(Object graph, string xmlTag) {
			// Both arguments are checked before anything reaches the formatter, so a null object
			// or tag fails here and writes nothing.
			Param.NotNull(graph, xmlTag);

			// Repeating a tag appends a sibling rather than replacing the earlier node, so write
			// order is the order a reader must follow.
			Formatter.Serialize(graph, xmlTag);
		}
	} // HierarchicalWriteAdapter
}
