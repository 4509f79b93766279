/*
 * Keeps constructor arguments in public fields, unchecked and unchanged.
 */
using System.Collections.Generic;

namespace SeltaNia
{
    public class PyDeltasRequest
    {
        public List<string> Fields;
        public bool Reset;
        public PyDeltasRequest(List<string> fields, bool reset)
        {
            // Stores the caller's list itself, not a copy, so later edits to that list show up
            // here.
            Fields = fields;
            Reset = reset;
        }
    }

    public class PyConditionsRequest
    {
        public bool Snapshot;
        public PyConditionsRequest(bool snapshot)
        {
            Snapshot = snapshot;
        }
    }
}
