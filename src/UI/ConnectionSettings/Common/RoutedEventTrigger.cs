/*
 * Lets an interaction trigger fire on any WPF routed event. On attach it finds the target
 * FrameworkElement, either directly or through the Behavior it is attached to, and registers a
 * handler for RoutedEvent there. Each raised event is forwarded to OnEvent, which runs the
 * trigger's actions.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace UI.ConnectionSettings.Common
{
	/// <summary>
	/// Trigger action to use with behaviors when a user event name is known
	/// </summary>
	public class RoutedEventTrigger : EventTriggerBase<DependencyObject>
	{
		public RoutedEvent RoutedEvent { get; set; }

		public RoutedEventTrigger()
		{
			
		}

		protected override void OnAttached()
		{
			var attachedBehavior = AssociatedObject as Behavior;
			var attachedTo = AssociatedObject as FrameworkElement;
			if (attachedBehavior != null)
			{
				attachedTo = ((IAttachedObject)attachedBehavior).AssociatedObject as FrameworkElement;
			}

			if (attachedTo == null)
			{
				throw new ArgumentException("Routed Event trigger can only be associated to framework elements");
			}

			// RoutedEvent must be set before attaching; if it is null, no handler is added and the
			// trigger never fires.
			if (RoutedEvent != null)
			{
				attachedTo.AddHandler(RoutedEvent, new RoutedEventHandler(OnRoutedEvent));
			}
		}

		private void OnRoutedEvent(object sender, RoutedEventArgs args)
		{
			OnEvent(args);
		}

		protected override string GetEventName()
		{
			return RoutedEvent.Name;
		}
	}
}
