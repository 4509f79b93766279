/*
 * Collects changed topic IDs and values in two parallel lists and turns them into Excel's refresh
 * array, with row 0 holding IDs and row 1 values in the order they were added. GetData sets
 * topicCount to the column count and empties the lists.
 */
using System;
using System.Collections.Generic;

namespace XL.Rtd
{
    class TRefreshData
    {
        private List<int> myChangedIDs = new List<int>();
        private List<object> myChangedValues = new List<object>();

        public void Add(int topicID, object value)
        {
            myChangedIDs.Add(topicID);
            myChangedValues.Add(value);
        }

        public void Clear()
        {
            myChangedIDs.Clear();
            myChangedValues.Clear();
        }

        public Array GetData(ref int topicCount)
        {
            var count = myChangedIDs.Count;

            var data = new object[2, count];

            for (int i = 0; i < count; i++)
            {
                data[0, i] = myChangedIDs[i];
                data[1, i] = myChangedValues[i];
            }

            Clear();

            topicCount = count;

            return data;
        }
    }
}
