/*
 * Turns service IDs into cached descriptor objects whose default display name is the enum member
 * name with spaces inserted before each inner capital letter. FromID is the entry point: it
 * creates the lookup table lazily and builds each descriptor once, on first request. Init must run
 * before TSvcType asks for names, because it installs GetDefaultName as that type's name callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CU.ShMem;


namespace DORLABEX.Common
{
    public class DLServiceInfo
    {
        private static Dictionary< EDLServiceID, DLServiceInfo > ourInfoDict;

        /// <summary>
        /// Puts a space before every upper-case letter except the first character, so "IDValue"
        /// becomes "I D Value" and "Abc" stays "Abc".
        /// </summary>
        private static string insertSpaces( string s )
        {

            var newStr = new System.Text.StringBuilder();
            bool firstChar = true;
            foreach (char c in s)
            {
                if (!firstChar && char.IsUpper( c ))
                    newStr.Append( ' ' );
                newStr.Append( c );
                firstChar = false;
            }
            return newStr.ToString();
        }
        public static string GetDefaultName( EDLServiceID id )
        {
            string enumName = Enum.GetName( typeof( EDLServiceID ), id );
            return insertSpaces( enumName );
        }

        public static string GetDefaultName( CU.ShMem.TSvcType svcType )
        {
            return GetDefaultName( (EDLServiceID)svcType.ServiceID );
        }
        public static void Init()
        {
            CU.ShMem.TSvcType.CBGetName = GetDefaultName;
        }

        /// <summary>
        /// A null name falls back to the spaced enum name, and a null description falls back to the
        /// name.
        /// </summary>
        private DLServiceInfo( EDLServiceID id, string name = null, string description = null )
        {
            ID = id;
            Name = name ?? GetDefaultName( ID );
            Description = description ?? Name;
        }

        public EDLServiceID ID { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }



        /// <summary>
        /// The first call for an ID builds and stores a descriptor, and later calls return that
        /// same instance.
        /// </summary>
        public static DLServiceInfo FromID( EDLServiceID id, DLServiceInfo notFoundValue = null )
        {
            if (ourInfoDict == null)
            {
                ourInfoDict = new Dictionary<EDLServiceID, DLServiceInfo>();
            }
            DLServiceInfo info;
            if (!ourInfoDict.TryGetValue( id, out info ))
            {
                info = new DLServiceInfo( id );
                ourInfoDict.Add( id, info );
            }
            return info;
        }
    }
}
