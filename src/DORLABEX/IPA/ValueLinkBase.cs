using System;

using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA
{
    /// <summary>
    /// Base .NET implementation of value-link for RTD implementation
    /// </summary>
    public class ValueLinkBase : IValueLink
    {
        private String myCreationString;

        public ValueLinkBase(String creationString)
        {
            myCreationString = creationString;
        }

        /// <value>returns current value</value>
        public virtual Object Value
        {
            get {
                return null;
            }
        }

        /// <summary>
        /// Triggered when <c>Value</c> was changed.
        /// </summary>
        public event Action<IValueLink> ValueChangedEvent;

        /// <summary>
        /// Raises event indicating that value has changed
        /// </summary>
        protected virtual void OnValueChanged()
        {
            // Copy not taken, so a handler removed on another thread between the check and the
            // call can cause a null reference.
            if (ValueChangedEvent != null)
                ValueChangedEvent(this);
        }

        /// <summary>
        /// get current status code
        /// </summary>
        public virtual StatusCode StatusCode
        {
            get {
                return StatusCode.Error;
            }
        }

        /// <summary>
        /// retrieve information about current status
        /// </summary>
        public virtual StatusDescription StatusDescription
        {
            get {
                return new SimpleStatusDescription("not implemented");
            }
        }

        /// <summary>
        /// Dispose is called when Excel is no longer interested in this link.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// The CreationString used in Application.RTD.OpenLink. The CreationString
        /// can be useful in determining the different links.
        /// </summary>
        public String CreationString
        {
            get {
                return myCreationString;
            }
        }
        /// <summary>
        /// The setter ignores values; subclasses override it to support snapshots.
        /// </summary>
        public virtual bool IsSnapshot
        {
            get { return false; }
            set {}
        }
        public virtual void Refresh(){}
    }
}
