namespace CU.ShMem
{
    /// <summary> 2-byte ID to designate service categories (MIN, Analytical, RealTime, etc)
    ///           Contract: RqTopic's UserID identifies the service, while the Key should be ignored. </summary>
    public struct TSvcType
    {
        public delegate string DGetName(TSvcType svcType);

        /// <summary>
        /// ID packs CategoryID in the high byte and ServiceID in the low byte, e.g. category 2,
        /// service 5 gives 0x0205 = 517.
        /// </summary>
        public byte      CategoryID;         // First byte if TID
        public byte      ServiceID;          // Second byte of TID, within category 'CategoryID'
        /// <summary>
        /// Global hook for display names; when unset, Name falls back to "Svc(category.service)".
        /// </summary>
        public static    DGetName CBGetName;

        /// <summary> Category 1, the market-data services (numbered from 0x101); the request record's type picks the service. </summary>
        public static readonly TSvcType MarketData = new TSvcType(1, 0);



        // IImplicitTypeConvertable
        public static implicit operator ushort(TSvcType svcType) => svcType.ID;
        public static implicit operator TSvcType(ushort id) => new TSvcType(id);

        // Init
        public TSvcType(byte categoryID, byte serviceID)
        {
            CategoryID = categoryID;
            ServiceID  = serviceID;
        }

        /// <summary>
        /// Inverse of JoinID: 517 splits into CategoryID 2 and ServiceID 5.
        /// </summary>
        public TSvcType(ushort svcType)
        {
            CategoryID = ExtractCategoryID(svcType);
            ServiceID  = ExtractServiceID(svcType);
        }

        // Access
        public ushort ID
        {
            get { return JoinID(CategoryID, ServiceID); }
            set { CategoryID = ExtractCategoryID(value);
                  ServiceID  = ExtractServiceID(value); }
        }

        /// <summary>
        /// Shifted into an int first, so the cast back to ushort cannot lose bits for any pair of
        /// byte inputs.
        /// </summary>
        private static ushort  JoinID(byte categoryID, byte serviceID)    => (ushort)((categoryID << 8) | serviceID);
        private static byte    ExtractCategoryID(ushort id)               => (byte)(id >> 8);
        private static byte    ExtractServiceID(ushort id)                => (byte)id;

        public string Name
        {
            get { return getName(); }
        }

        private string getName()
        {
            if (CBGetName != null)
                return CBGetName(this);
            return $"Svc({CategoryID}.{ServiceID})";
        }
    }
}
