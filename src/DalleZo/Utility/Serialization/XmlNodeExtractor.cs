using System.IO;

using CommonUtility;

namespace DalleZo.Utility.Serialization
{
	class XmlNodeExtractor
	{
		/// <summary>
		/// Returns null when no complete element can be bracketed from the current position, or the
		/// bytes cannot be read back in full.
		/// </summary>
		internal static string ExtractXmlNodeAsString (Stream s)
		{
			
			byte[] buffer = ExtractXmlNodeAsBuffer(s);

			if(buffer != null)
				return HierarchicalXmlFormatter.DecodeString(buffer);
			else
				return null;
		}

		internal static byte[] ExtractXmlNodeAsBuffer (Stream s)
		{
			// locate xml node...
			long fromPos, toPos;
			// On success the range runs from the stream position at entry up to just past the
			// element's closing '>'.
			if(!BracketXmlNodeInStream(s, out fromPos, out toPos))
				return null;


			// extract xml node to buffer...
			s.Position = fromPos;
			// The cast assumes one element never exceeds int range in bytes.
			int byteCount = (int)(toPos - fromPos);
			byte[] buffer = new byte[byteCount];
			long bytesRead = s.Read(buffer, 0, byteCount);
			// A single Read may return fewer bytes than asked; a short read is treated as failure
			// rather than retried.
			if(bytesRead != byteCount)
				return null;

			return buffer;
		}

		internal static bool BracketXmlNodeInStream(Stream s, out long fromPos, out long toPos)
		{
			// bracket first xml node in stream...
			fromPos = toPos = s.Position;

			// The parser reads through the stream itself, so s.Position reflects how far parsing
			// got.
			StreamParserBuffer buf = new StreamParserBuffer(s);
			Parser p = new Parser(buf);

			// examine first '<'...
			if(!p.SkipChar('<', false, true))
				return false;

			// read node name...
			string nodeName = p.GetNameToken(false);
			if(nodeName == null)
				return false;


			string str;

			// find end of opening node (either '/>' or '>')...
			LiteralSet set1 = new LiteralSet(new string[] { "/>", ">" });

			if(!p.SkipUpToLiteralFromSet(set1, out str, true))
				return false;

			// if we found '/>' it was a self closing node, and we succeeded...
			if(str == "/>")
			{
				// A self-closing root ends right here, with nothing nested to skip.
				toPos = s.Position;
				return true;
			}

			// skip any embedded nodes...
			string beginEmbedded = "<" + nodeName;
			// Only same-named tags change the depth; other nested elements are skipped over as
			// plain text.
			string endEmbedded = "</" + nodeName;
			LiteralSet bracketSet = new LiteralSet(new string[] { beginEmbedded, endEmbedded });


			// Depth starts at one for the root that is already open; it returns to zero at the
			// matching close tag.
			int level = 1;

			while(p.SkipUpToLiteralFromSet(bracketSet, out str, true))
			{
				if(str == beginEmbedded)
				{
					// A same-named child only deepens the nesting if its opening tag is not
					// self-closing.
					if(!p.SkipUpToLiteralFromSet(set1, out str, true))
						return false;

					// if not self closing...
					if(str != "/>")
						level++;
				}
				else if(str == endEmbedded)
				{
					if(--level == 0)
					{
						// The close tag's '>' must follow, so that toPos lands just past the whole
						// element.
						if(!p.SkipChar('>', false, false))
							return false;

						toPos = s.Position;
						return true;
					}
				}
				else
				{
					return false;
				}
			}

			// The stream ended before the root element was closed.
			return false;
		}
	}
}
