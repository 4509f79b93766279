/*
 * Describes one record field by display name, an optional shorter name, a value type and a hidden
 * flag; instances compare equal when their Names match ignoring case, and ToString returns the
 * Name.
 */
using System;

namespace DORLABEX.Recognition.Data
{
	public class RecognitionRecordField
	{
		public bool IsHidden { get; }

		public string Name { get; }

		public string AbbreviatedName { get; }

		public Type FieldType { get;}

		/// <summary>
		/// Without an abbreviated name, the full name is used for both.
		/// </summary>
		public RecognitionRecordField(string name, Type type, bool isHidden = false)
			: this(name, name, type, isHidden)
		{
		}

		public RecognitionRecordField(string name, string abbreviatedName, 
			Type type, bool isHidden = false)
		{
			Name = name;
			AbbreviatedName = abbreviatedName;
			FieldType = type;
			IsHidden = isHidden;
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return Name.Equals((obj as RecognitionRecordField)?.Name, StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
