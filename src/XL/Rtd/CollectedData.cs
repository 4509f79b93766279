/*
 * Snapshots the key sets of two string dictionaries into lists: field keys go to Fields and symbol
 * keys to Symbols, while the dictionary values are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace XL.Rtd
{
    class CollectedData {
        public List<String> Fields;
        public List<String> Symbols ;

        public CollectedData(Dictionary<String,String> fields, Dictionary<String,String> symbols) {
            Fields = fields.Keys.ToList();
            Symbols = symbols.Keys.ToList(); 
        }
    }
}
