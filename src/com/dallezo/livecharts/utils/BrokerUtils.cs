namespace com.dallezo.livecharts.utils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    //========================================
    /// <summary>
    /// A procedural class for looking up brokers.
    /// </summary>
    //========================================
    public class BrokerUtils
    {
        private static Hashtable tsxMap = null;

        /// <summary>
        /// Marker byte in a qualifier array. Its position decides where the buyer and seller codes
        /// are.
        /// </summary>
        private static readonly byte BUYER_SELLER_QUALIFIER = 254;
        private static readonly string TSX_DECIMAL_FORMAT = "#000";

        /// <summary>
        /// this maps enum id to enum value, for translating the enum id for lookup.
        /// </summary>
        private const string ourDefaultBrokerIdEnumMappingString =
            "1,1;2,2;3,3;4,4;5,5;6,6;7,7;8,8;9,9;10,10;11,11;12,12;13,13;14,14;15,15;16,16;17,17;18,18;19,19;20,20;21,21;22,22"
            + ";23,23;24,24;25,25;26,26;27,27;28,28;29,29;30,30;31,31;32,32;33,33;34,34;35,35;36,36;37,37;38,38;39,39;40,40;41"
            + ",41;42,42;43,43;44,44;45,45;46,46;47,47;48,48;49,49;50,50;51,51;52,52;53,53;54,54;55,55;56,56;57,57;58,58;59,5"
            + "9;60,60;61,61;62,62;63,63;64,64;65,65;66,66;67,67;68,68;69,69;70,70;71,71;72,72;73,73;74,74;75,75;76,76;77,77;"
            + "78,78;79,79;80,80;81,81;82,82;83,83;84,84;85,85;86,86;87,87;88,88;89,89;90,90;91,91;92,92;93,93;94,94;95,95;96"
            + ",96;97,97;98,98;99,99;100,100;101,101;102,102;105,103;109,104;110,105;111,106;121,107;123,108;124,109;126,110;1"
            + "29,111;131,112;132,113;135,114;140,115;141,116;145,117;146,118;150,119;151,120;154,121;156,122;157,123;161,124;2"
            + "00,125;201,126;203,127;204,128;205,129;207,130;208,131;209,132;210,133;212,134;213,135;217,136;218,137;220,138;2"
            + "22,139;230,140;231,141;232,142;233,143;234,144;235,145;246,146;247,147;250,148;252,149;253,150;256,151;257,152;2"
            + "61,153;292,154;299,155;";
        /// <summary>
        /// Keyed by the second number of each pair, with the first number as the value.
        /// </summary>
        private static IDictionary<int?, int?> ourBrokerIdEnumMapping =
            new Dictionary<int?, int?>();
        static BrokerUtils() {
            InitBrokerIdEnumMapping(ourDefaultBrokerIdEnumMappingString);
        }

        /// <summary>
        /// Pairs are "first,second" separated by ';'. For example "105,103" makes
        /// GetBrokerIdAsString(103) return "105". The trailing ';' leaves an empty entry, which is
        /// skipped because it splits into fewer than two parts. A non-numeric part makes
        /// Convert.ToInt32 throw a FormatException.
        /// </summary>
        public static void InitBrokerIdEnumMapping(string brokerIdEnums) {
            // Cleared first, so each call replaces the whole mapping instead of merging into it.
            ourBrokerIdEnumMapping.Clear();
            var rawMappings = brokerIdEnums.Split(';');

            const int mappingLength = 2;
            for (int i = 0; i < rawMappings.Length; ++i) {
                var mappingPair = rawMappings[i].Split(',');
                if (mappingPair.Length >= mappingLength) {
                    ourBrokerIdEnumMapping[Convert.ToInt32(mappingPair[1])] = Convert.ToInt32(mappingPair[0]);
                }
            }
        }

        /// <summary>
        /// Returns the broker id mapped from the given enum id (or the enum id
        /// itself if it has no mapping) in a three digit decimal format.
        /// Returns a zero-length string if x is 0.
        /// </summary>
        public static string GetBrokerIdAsString(int x) {
            // Zero means no broker and gives an empty string, not "000".
            if (x == 0) {
                return "";
            }
            int? realX;
            ourBrokerIdEnumMapping.TryGetValue(x, out realX);
            if (realX != null) {
                // "#000" pads to at least three digits: 7 becomes "007", and 1234 stays "1234".
                return realX.Value.ToString(TSX_DECIMAL_FORMAT);
            }
            int translatedX = x;
            return translatedX.ToString(TSX_DECIMAL_FORMAT);
        }

        //========================================
        /// <summary>
        /// Returns the numeric equivalent of the buyer broker abbreviation for the specified qualifiers.
        /// </summary>
        //========================================
        public static string GetBuyerId(byte[] qualifiers) {
            if (qualifiers != null) {
                // Reads qualifiers[0] and qualifiers[1], so a non-null array needs at least two
                // elements. After the position check it needs up to four.
                if (qualifiers[0] == BUYER_SELLER_QUALIFIER
                    || qualifiers[1] == BUYER_SELLER_QUALIFIER) {
                    /* Array index of broker buyer */
                    int l = (qualifiers[0] == BUYER_SELLER_QUALIFIER) ? 1 : 2;

                    int brokerCode = (int)qualifiers[l];

                    if (brokerCode < 0) {
                        brokerCode = brokerCode + 256;
                    }
                    return GetBrokerIdAsString(brokerCode);
                }
            }
            return "";
        }//------------------------------------------------------------


        //========================================
        /// <summary>
        /// Returns the numeric equivalent of the seller broker abbreviation for the specified qualifiers.
        /// </summary>
        //========================================
        public static string GetSellerId(byte[] qualifiers) {
            if (qualifiers != null) {
                if (qualifiers[0] == BUYER_SELLER_QUALIFIER
                    || qualifiers[1] == BUYER_SELLER_QUALIFIER) {
                    /* Array index of broker seller */
                    int m = (qualifiers[0] == BUYER_SELLER_QUALIFIER) ? 2 : 3;
                    int brokerCode;

                    brokerCode = (int)qualifiers[m];

                    if (brokerCode < 0) {
                        brokerCode = brokerCode + 256;
                    }
                    return GetBrokerIdAsString(brokerCode);
                }
            }
            return "";
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Attempt to setup a static TSX broker mapping.  
        /// </summary>
        //========================================
        public static bool InitTsxMap(Object session) {
            // Locks on the type, so concurrent initialisations run one at a time. The readers
            // below check tsxMap without taking the lock.
            lock (typeof(BrokerUtils)) {
                var action =
                    (session as com.dallezo.jmaf.mapping.MappingSession).GetMappingProviderFor(0)
                    .GetMappingFor(0);
                // Stored even when null, so a failed attempt is retried on the next lookup.
                tsxMap = action;
                return (tsxMap != null);
            }
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Attempt to lookup info in the TSX mapping provider for a given Broker</br>
        /// and return it.  
        /// </summary>
        //========================================
        public static string GetBrokerName(Object session, String brokerId) {
            if (brokerId != null) {
                if (tsxMap == null && !InitTsxMap(session)) {
                    return null;
                }
                // A Hashtable returns null for a missing key, so an unknown broker gives null.
                return (string)tsxMap[brokerId];
            }
            return null;
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Attempt to lookup info in the TSX mapping provider for a given Broker</br>
        /// and return it.  If information is not available, return the defaultValue
        /// specified.
        /// </summary>
        //========================================
        public static string GetBrokerName(Object session, string brokerId, string defaultValue) {
            string retVal = null;
            if (brokerId != null) {
                if (tsxMap == null && !InitTsxMap(session)) {
                    return defaultValue;
                }
                retVal = (string)tsxMap[brokerId];
            }
            // Falls back to the default both for a missing broker id and for an id with no name in
            // the map.
            return (retVal == null) ? defaultValue : retVal;
        }//------------------------------------------------------------

    }//------------------------------------------------------------
}
