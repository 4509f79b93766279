/*
 * Models enum declarations for the study language. EnumValueDeclaration pairs an identifier with
 * an integer. EnumDeclaration is an ordered list of these whose Add numbers values from 0 in the
 * order they are added. EnumDeclarationCollection groups several declarations. Both lists look
 * items up by name with a linear scan that returns the first match or null.
 */
using System;
using System.Collections;
using System.Text;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	[Serializable]
	public class EnumValueDeclaration
	{
		public Identifier EnumValueName;
		public int EnumValueValue;

		public EnumValueDeclaration(Identifier enumValueName,
			int enumValueValue)
		{
			this.EnumValueName = enumValueName;
			this.EnumValueValue = enumValueValue;
		}

		public override string ToString()
		{
			return EnumValueName.Name;
		}
	}

	[Serializable]
	public class EnumDeclaration : CollectionBase
	{
		public Identifier EnumName;

		public EnumDeclaration(Identifier enumName)
		{
			this.EnumName = enumName;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Produces text such as "enum Color = { Red, Green } ", trailing space included.
			sb.Append("enum " + EnumName.Name + " = { ");
			for(int i = 0; i < List.Count; i++)
			{
				EnumValueDeclaration enumDecl = this[i];
				sb.Append(enumDecl.ToString());
				if(i < List.Count - 1)
				{
					sb.Append(", ");
				}
			}
			sb.Append(" } ");
			return sb.ToString();
		}

		/// <summary>
		/// Per-declaration counter read and incremented only by Add, so adding A, B, C yields 0, 1,
		/// 2; it is never decremented, so values are not reused.
		/// </summary>
		private int nextValue = 0;
		public void Add(Identifier enumValueName)
		{
			EnumValueDeclaration evd = new EnumValueDeclaration(enumValueName,
				nextValue++);
			List.Add(evd);
		}

		public EnumValueDeclaration this[int index]
		{
			get { return (EnumValueDeclaration)List[index]; }
		}

		/// <summary>
		/// Uses exact string comparison; if two values share a name, the one added first is
		/// returned.
		/// </summary>
		public EnumValueDeclaration this[string enumValueName]
		{
			get
			{
				for(int i = 0; i < List.Count; i++)
				{
					EnumValueDeclaration evd = this[i];
					if(evd.EnumValueName.Name == enumValueName)
						return evd;
				}
				return null;
			}
		}
	}

	[Serializable]
	public class EnumDeclarationCollection : CollectionBase
	{
		public void Add(EnumDeclaration ed)
		{
			List.Add(ed);
		}

		public EnumDeclaration this[int index]
		{
			get { return (EnumDeclaration)List[index];}
		}

		public EnumDeclaration this[string enumName]
		{
			get
			{
				for(int i = 0; i < List.Count; i++)
				{
					EnumDeclaration ed = this[i];
					if(ed.EnumName.Name == enumName)
						return ed;
				}
				return null;
			}
		}
	}
}
