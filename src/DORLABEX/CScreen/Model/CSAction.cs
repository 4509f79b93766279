/*
 * Serializable signal that carries one of three actions, stored as a single byte and exposed
 * through the enum. Subclasses override SignalTypeId so that receivers can tell signal kinds
 * apart.
 */
using System;

namespace DORLABEX.CScreen.Model
{
    [Serializable]
    public class CSAction
    {
        public const short SIGNAL_TYPE_ID = 501;

        public virtual short SignalTypeId => SIGNAL_TYPE_ID;

        private byte _actionType;
        public CSAction.ActionType Action
        {
            get { return (CSAction.ActionType)_actionType; }
            set { _actionType = (byte)value; }
        }

        public CSAction(CSAction.ActionType action)
        {
            _actionType = (byte)action;
        }

        public enum ActionType : byte
        {
            RESUME,
            STOP,
            REFRESH
        }

    }
}
