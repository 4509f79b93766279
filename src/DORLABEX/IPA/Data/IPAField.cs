using System;
using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA.Data
{
	/// <summary>
	/// Field in IPA data. 
	/// </summary>
	public class IPAField: IIPAField
	{
		private string myName;
		/// <summary>
		/// May be null, as for the error and update-time entries in the catalogue, and for fields
		/// made for unknown names.
		/// </summary>
		private string myServerName; 
		private string myDescription;
		private Type myType;
		/// <summary>
		/// Fields built in the static catalogue use the default true; only fields made for unknown
		/// names in GetFieldByName pass it explicitly.
		/// </summary>
		private bool myPresentable;
		
		/// <summary>
		/// Creates field instance. 
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="serverName">Name used by the server.</param>
		/// <param name="description">The description.</param>
		/// <param name="type">The type.</param>
		/// <param name="isPresentable">if set to <c>true</c> [is presentable].</param>
		public IPAField(string name, string serverName, string description, Type type, bool isPresentable = true)
		{
			myName = name;
			myServerName = serverName; 
			myDescription = description;
			myType = type;
			myPresentable = isPresentable;
		}

		/// <summary>
		/// Field description.
		/// </summary>
		public string Description
		{
			get { return myDescription; }
		}

		/// <summary>
		/// Name of the field.
		/// </summary>
		public string Name
		{
			get { return myName; }
		}

		/// <summary>
		/// Type of a value of the field.
		/// </summary>
		public Type Type
		{
			get { return myType; }
		}

		/// <summary>
		/// Indicates whether the fiels must be present in the UI.
		/// </summary>
		public bool Presentable
		{
			get { return myPresentable; }
		}

		/// <summary>
		/// Name of field used by the server.
		/// </summary>
		public string ServerName
		{
			get { return myServerName; }
		}
	}
}
