/*
 * Shared base for RTD topics. Subclasses supply the raw value and its shared-memory handle, while
 * the base tracks a dirty flag, disconnection and the link to the owning manager. FireChanged sets
 * the flag and tells the manager, and reading the value or the handle clears it. A manager polling
 * IsDirty therefore sees only topics changed since their last read.
 */
using CU.ShMem;
using XL.Common;

namespace XL.Rtd
{
    abstract class RtdTopicBase : IRtdTopic
    {
        private IRtdTopicManager myParent;

        private int myTopicID;
        private bool myIsDirty;
        private bool myIsDisconnected;

        protected abstract object getValue();
        protected abstract FlatHandle getValueHandle(bool addRef);

        public RtdTopicBase(IRtdTopicManager parent, int topicID)
        {
            myParent = parent;
            myTopicID = topicID;

            myIsDirty = false;
            myIsDisconnected = false;
        }

        public virtual void Dispose()
        {
            myParent = null;
            myTopicID = -1;

            myIsDirty = false;
        }

        public int TopicID => myTopicID;
        public bool IsDirty => myIsDirty;

        public bool IsDisconnected
        {
            get => myIsDisconnected;
            set => setIsDisconnected(value);
        }

        private void setIsDisconnected(bool value)
        {
            if (value == myIsDisconnected)
            {
                return;
            }

            var wasNull = IsNull;

            myIsDisconnected = value;

            // Disconnecting a topic whose handle is null raises no update; every other change of
            // the flag does.
            if (wasNull && myIsDisconnected)
            {
                return;
            }

            FireChanged();
        }

        public object GetValue()
        {
            myIsDirty = false;

            object val = getValue();

            if (!IsUndefined(val))
            {
                return val;
            }

            // Results that XllUtil judges undefined are replaced by the manager's MissingValue.
            return myParent.MissingValue;
        }

        public FlatHandle GetValueHandle(bool addRef)
        {
            myIsDirty = false;

            return getValueHandle(addRef);
        }

        /// <summary>
        /// Asks the subclass for its handle without adding a reference.
        /// </summary>
        public bool IsNull => getValueHandle(addRef: false).IsNull;

        protected void FireChanged()
        {
            myIsDirty = true;
            myParent?.OnUpdateNotify(this);
        }

        private static bool IsUndefined(object objValue) => XLUdfInfo.XllUtil.isUndefined(objValue);
    }
}
