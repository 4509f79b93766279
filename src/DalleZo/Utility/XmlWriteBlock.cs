/*
 * Lets a using block write one element: the constructor writes its start tag and Dispose writes
 * the matching end tag around whatever the block writes.
 */
using System;
using System.Xml;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	/// <summary>
	/// Provides "using" syntax for the XmlWriter.WriteStartElement() / WriteEndElement() pairs.
	/// </summary>
	public struct XmlWriteBlock : IDisposable
	{
		private XmlWriter myWriter;

		public XmlWriteBlock( XmlWriter writer, string localName )
		{
			assert.NotNull( writer );
			assert.NotEmpty(localName);
			writer.WriteStartElement( localName );
			myWriter = writer;
		}

		public void Dispose()
		{
			myWriter.WriteEndElement();
		}
	}
}
