/*
 * Lets a using block read one element: construction records its attributes and consumes the start
 * tag, and Dispose consumes the end tag.
 */
using System;
using System.Xml;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	/// <summary>
	/// Provides "using" syntax for the XmlReader.ReadStartElement() / ReadEndElement() pairs.
	/// </summary>
	public struct XmlReadBlock : IDisposable
	{
		private XmlReader myReader;
		private bool myIsEmptyElement;
		private string[] myAttributes;

		public XmlReadBlock( XmlReader reader, string localName )
		{
			assert.NotNull( reader );
			assert.NotEmpty(localName);
			reader.MoveToContent();
			myIsEmptyElement = reader.IsEmptyElement;
			// Attributes are copied as name/value pairs before ReadStartElement moves the reader
			// past the element, since the reader leaves the element there.
			if( reader.HasAttributes )
			{
				myAttributes = new string[reader.AttributeCount * 2];
				int i = 0;
				while( reader.MoveToNextAttribute() )
				{
					myAttributes[i++] = reader.Name;
					myAttributes[i++] = reader.Value;
				}
				reader.MoveToElement();
			}
			else
				myAttributes = null;
			reader.ReadStartElement( localName );
			myReader = reader;
		}

		public void Dispose()
		{
			// An empty element is fully consumed by ReadStartElement and has no end tag to read.
			if(!myIsEmptyElement)
				myReader.ReadEndElement();
		}

		public string GetAttribute(string name)
		{
			assert.NotNull(name);
			if( myAttributes != null )
			{
				for(int i = 0; i < myAttributes.Length; i += 2)
				{
					if( myAttributes[i] == name )
						return myAttributes[i+1];
				}
			}
			// A missing attribute, or an element with none, throws XmlException instead of
			// returning null.
			throw new XmlException("Attribute " + name + " not found.");
		}
	}
}
