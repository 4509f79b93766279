// Stand-in for System.Windows.Interactivity (the Blend SDK's behaviours library), which no registry
// serves here: the attached-object, behaviour and event-trigger bases that the connection-settings
// window's RoutedEventTrigger builds on. A trigger runs its actions when its event fires.
using System;
using System.Collections.Generic;
using System.Windows;

namespace System.Windows.Interactivity
{
    /// <summary>An object that can be attached to one DependencyObject.</summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject dependencyObject);
        void Detach();
    }

    /// <summary>Base of the attachable objects: remembers the object it is attached to.</summary>
    public abstract class AttachableBase : Freezable, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (AssociatedObject != null && !ReferenceEquals(AssociatedObject, dependencyObject))
                throw new InvalidOperationException("Already attached to another object.");
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>A behaviour: adds functionality to the object it is attached to.</summary>
    public abstract class Behavior : AttachableBase { }

    /// <summary>An action a trigger runs.</summary>
    public abstract class TriggerAction : AttachableBase
    {
        internal void CallInvoke(object parameter) => Invoke(parameter);

        protected abstract void Invoke(object parameter);
    }

    /// <summary>A trigger: runs its actions when it fires.</summary>
    public abstract class TriggerBase : AttachableBase
    {
        public List<TriggerAction> Actions { get; } = new List<TriggerAction>();

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
                action.CallInvoke(parameter);
        }
    }

    /// <summary>A trigger that fires on an event; subclasses say which event and call OnEvent.</summary>
    public abstract class EventTriggerBase<T> : TriggerBase where T : class
    {
        protected new T AssociatedObject => base.AssociatedObject as T;

        protected abstract string GetEventName();

        protected virtual void OnEvent(EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
