/*
 * Describes a COM interface registration under Software\Classes\Interface, keyed by the encoded
 * interface GUID. It has a default name, a TypeLib subkey holding the library id and a Version
 * value, and a ProxyStubClsid32 subkey.
 */
using System;

namespace CU.RegUtil
{
    public class TRegNode_Interface : TRegNode
    {
        public static readonly TRegPath ParentPath = new TRegPath(new[] { "Software", "Classes", "Interface" });
        private const string DefaultVersion = "1.0";
        private const string DefaultProxyStubClassId32 = "{00020424-0000-0000-C000-000000000046}";
        public TRegString Name;
        public TRegString TypeLib;
        public TRegString Version;
        public TRegString ProxyStubClassId32;
        public TRegNode_Interface(string guid)
            : base(ParentPath, TRegGuid.Encode(guid))
        {
            this.Name = this.AddDefaultString();
            var subTypeLib = this.AddSubNode("TypeLib");
            this.TypeLib = subTypeLib.AddDefaultString();
            this.Version = subTypeLib.AddString("Version");
            // Version and the proxy-stub class id are preset from the constants, leaving Name and
            // TypeLib as the only values the constructor does not fill.
            this.Version.Value = DefaultVersion;
            this.ProxyStubClassId32 = this.AddSubNode("ProxyStubClsid32").AddDefaultString();
            this.ProxyStubClassId32.Value = DefaultProxyStubClassId32;
        }
        public string Guid => this.NodeName;
    }
}
