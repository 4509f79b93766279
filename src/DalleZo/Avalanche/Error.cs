/*
 * Serializable pair of an integer code and a description, both settable only inside the class.
 */
using System;


namespace DalleZo.Avalanche
{
	[Serializable]
	public class Error
	{
		public Error(int code, string description) {
			Code = code;
			Description = description;
		}

		public int Code { get; private set; }

		public string Description { get; private set; }
	}
}
