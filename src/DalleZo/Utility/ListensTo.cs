using System;

namespace DalleZo.Utility
{
	/// <summary>
	/// Marks a method as the handler of the event EventName of the object held in the field
	/// FieldName; EventBinder.Bind subscribes it and EventBinder.Unbind removes it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ListensToAttribute : Attribute
	{
		public ListensToAttribute(string fieldName, string eventName)
		{
			FieldName = fieldName;
			EventName = eventName;
		}

		public string FieldName { get; private set; }
		public string EventName { get; private set; }
	}
}
