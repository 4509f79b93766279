/*
 * Holds the four connection settings a kit needs: server address, client ID, username and
 * password. The constructor requires each one to be non-empty, but the setters only reject null,
 * so a value may be set to empty later. Clone builds a new instance from the current four strings.
 * Equals compares all four values.
 */
using System;
using CommonUtility;
using DalleZo.Avalanche.KitSupport;

namespace ValraTix {
	public class JalriViaParameters : KitParameters, ICloneable {
		private string myServerAddress;
		private string myClientID;
		private string myUsername;
		private string myPassword;

		/// <summary>
		/// Each argument is checked before any field is assigned, so a rejected argument leaves no
		/// partly set object.
		/// </summary>
		public JalriViaParameters(string serverAddress, string clientID, string username, string password) {
			Param.NotEmpty(serverAddress);
			Param.NotEmpty(clientID);
			Param.NotEmpty(username);
			Param.NotEmpty(password);

			myServerAddress = serverAddress;
			myClientID = clientID;
			myUsername = username;
			myPassword = password;
		}

		public virtual object Clone() {
			return new JalriViaParameters(myServerAddress, myClientID, myUsername, myPassword);
		}

		[ParametersChecked]
		public virtual bool Equals(JalriViaParameters other) {
			if (other == null) {
				return false;
			}
			if (myServerAddress != other.ServerAddress) {
				return false;
			}
			if (myClientID != other.ClientID) {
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
				Param.NotNull(value);
				myServerAddress = value;
			}
		}

		public string ClientID {
			get {
				return myClientID;
			}
			set {
				Param.NotNull(value);
				myClientID = value;
			}
		}


		public string Username {
			get {
				return myUsername;
			}
			set {
				Param.NotNull(value);
				myUsername = value;
			}
		}

		public string Password {
			get {
				return myPassword;
			}
			set {
				Param.NotNull(value);
				myPassword = value;
			}
		}
	}
}
