/*
 * Holds login credentials, and in ServiceParameters also a server address and port, as
 * serializable, cloneable values compared field by field. ServiceParameters builds on the username
 * and password kept in the base class, reading the protected fields directly in its own Clone and
 * Equals.
 */
using DalleZo.Utility;

using CommonUtility;
using System;

namespace DalleZo.Avalanche.KitSupport
{

	/// <summary>
	/// Represents parameters used to connect to the CSA
	/// server of certain AvalancheKit with particular username/password.
	/// </summary>
	[Serializable]
	public class SimpleKitParameters : KitParameters, ICloneable
	{
		public SimpleKitParameters (string username, string password)
		{
			myUsername = username;
			myPassword = password;
		}

		/// <summary>
		/// Virtual and overridden below, so cloning through a base-typed reference to a
		/// ServiceParameters still keeps its address and port.
		/// </summary>
		public virtual object Clone ()
		{
			return new SimpleKitParameters (myUsername, myPassword);
		}

		/// <summary>
		/// An overload, not an override of object.Equals; the strings compare by value with != and
		/// are case-sensitive.
		/// </summary>
		[ParametersChecked]
		public virtual bool Equals (SimpleKitParameters other)
		{
			if (other == null) {
				return false;
			}
			if (myUsername != other.Username) {
				return false;
			}
			if (myPassword != other.Password) {
				return false;
			}
			return true;
		}

		public string Username {
			get {
				return myUsername;
			}
			set {
				Param.NotNull (value);
				myUsername = value;
			}
		}

		public string Password {
			get {
				return myPassword;
			}
			set {
				Param.NotNull (value);
				myPassword = value;
			}
		}

		/// <summary>
		/// Protected so that ServiceParameters can read them in its Clone and Equals.
		/// </summary>
		protected string myUsername;
		protected string myPassword;

	}

	/// <summary>
	/// Represents parameters used to connect to the CSA
	/// server of certain AvalancheKit.
	/// </summary>
	[Serializable]
	public class ServiceParameters : SimpleKitParameters
	{
		/// <summary>
		/// The base constructor runs first, so the credentials are stored before the address and
		/// port are checked here.
		/// </summary>
		public ServiceParameters (string serverAddress, int serverPort, string username, string password)
			: base (username, password)
		{
			Param.NotNull (serverAddress);
			Param.Check (serverPort > 0);
			myServerAddress = serverAddress;
			myServerPort = serverPort;
		}

		public override object Clone ()
		{
			return new ServiceParameters (myServerAddress, myServerPort, myUsername, myPassword);
		}

		/// <summary>
		/// Picked by the argument's static type: with a SimpleKitParameters-typed argument the base
		/// overload runs instead, comparing only username and password.
		/// </summary>
		[ParametersChecked]
		public virtual bool Equals (ServiceParameters other)
		{
			if (other == null) {
				return false;
			}
			if (myServerAddress != other.ServerAddress) {
				return false;
			}
			if (myServerPort != other.ServerPort) {
				return false;
			}
			if (myUsername != other.Username) {
				return false;
			}
			if (myPassword != other.Password) {
				return false;
			}
			return true;
		}

		public string ServerAddress {
			get {
				return myServerAddress;
			}
			set {
				Param.NotNull (value);
				myServerAddress = value;
			}
		}

		public int ServerPort {
			get {
				return myServerPort;
			}
			set {
				Param.Check (value > 0);
				myServerPort = value;
			}
		}

		private string myServerAddress;
		private int myServerPort;
	}

}
