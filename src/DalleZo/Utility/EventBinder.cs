using System;
using System.Reflection;

namespace DalleZo.Utility
{
	/// <summary>
	/// Subscribes (Bind) or unsubscribes (Unbind) the methods that the given type declares with
	/// [ListensTo(field, event)] to the events of the objects currently held in those fields.
	/// A field that holds null has nothing to listen to and is passed over.
	/// </summary>
	public static class EventBinder
	{
		const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Bind(object listener, Type type)
		{
			Walk(listener, type, true);
		}

		public static void Unbind(object listener, Type type)
		{
			Walk(listener, type, false);
		}

		static void Walk(object listener, Type type, bool add)
		{
			foreach (MethodInfo method in type.GetMethods(InstanceMembers | BindingFlags.DeclaredOnly))
			{
				foreach (ListensToAttribute attr in method.GetCustomAttributes(typeof(ListensToAttribute), false))
				{
					FieldInfo field = FindField(type, attr.FieldName);
					if (field == null)
						throw new MissingFieldException(type.FullName, attr.FieldName);
					object source = field.GetValue(listener);
					if (source == null)
						continue;
					EventInfo ev = FindEvent(field.FieldType, attr.EventName) ?? FindEvent(source.GetType(), attr.EventName);
					if (ev == null)
						throw new MissingMemberException(field.FieldType.FullName, attr.EventName);
					Delegate handler = Delegate.CreateDelegate(ev.EventHandlerType, listener, method);
					if (add)
						ev.AddEventHandler(source, handler);
					else
						ev.RemoveEventHandler(source, handler);
				}
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, InstanceMembers | BindingFlags.DeclaredOnly);
				if (f != null)
					return f;
			}
			return null;
		}

		// Events declared on an interface are found on the interfaces it extends too.
		static EventInfo FindEvent(Type type, string name)
		{
			EventInfo ev = type.GetEvent(name, InstanceMembers);
			if (ev != null || !type.IsInterface)
				return ev;
			foreach (Type i in type.GetInterfaces())
			{
				ev = i.GetEvent(name, InstanceMembers);
				if (ev != null)
					return ev;
			}
			return null;
		}
	}
}
