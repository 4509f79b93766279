/*
 * Holds one connect request and its result while it passes between Excel's thread and the worker
 * node. Set copies the topic ID and arguments in, the node fills Value and GetNewValues, and Get
 * returns them and clears everything for the next request.
 */
using System;
using System.Collections.Generic;

namespace XL.Rtd
{
    class TConnectData
    {
        public int TopicID = 0;
        public string[] Args = null;
        public bool GetNewValues = false;
        public object Value = null;

        public void Set(int topicID, Array args, bool getNewValues)
        {
            TopicID = topicID;

            Args = new string[args.Length];

            args.CopyTo(Args, 0);

            GetNewValues = getNewValues;
        }

        public void Clear()
        {
            TopicID = 0;
            Args = null;
            GetNewValues = false;
            Value = null;
        }

        public object Get(ref bool getNewValues)
        {
            if (Value != null)
            {
                var x = Value.ToString();
            }

            getNewValues = GetNewValues;
            object value = Value;

            Clear();

            return value;
        }
    }
}
