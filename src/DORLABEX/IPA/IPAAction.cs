/*
 * Serializable message that carries an action, invalidate or refresh, and the list of symbol
 * strings it applies to.
 */
using System;
using System.Collections.Generic;

namespace DORLABEX.IPA
{
    [Serializable]
    internal class IPAAction
    {
        /// <summary>
        /// Virtual, so a subclass can report another signal type id; here it always returns 1001.
        /// </summary>
        public virtual short SignalTypeId { get { return SIGNAL_TYPE_ID; } }
        public const short SIGNAL_TYPE_ID = 1001;

        /// <summary>
        /// The action is stored as a byte; the Action getter casts it back to the enum.
        /// </summary>
        private byte _actionType;
        public ActionType Action
        {
            get
            {
                return (ActionType)this._actionType;
            }

            set
            {
                this._actionType = (byte)value;
            }
        }

        private List<string> _symbols;

        /// <summary>List of IPA symbols</summary>
        public List<string> Symbols
        {
            get
            {
                return _symbols;
            }
            set
            {
                this._symbols = value;
            }
        }

        public IPAAction(ActionType action, List<string> symbols)
        {
            _actionType = (byte)action;
            this._symbols = symbols;
        }


        public enum ActionType : byte
        {
            /// <summary>Invalidate IPA symbol</summary>
            INVALIDATE = (byte)0,

            /// <summary>Refresh IPA symbol</summary>
            REFRESH = (byte)1
        }

    }
}
