using System.Collections.Generic;

namespace UI.Common.Providers
{
    /// <summary>
    /// A filter folder of a symbol search: its key ("A.B" lies under "A"), label with the hit
    /// count, taxonomy path and sub-folders.
    /// </summary>
    public class SymbolSearchFolder
    {
        public string Key { get; set; }
        public int Level { get; set; }
        public string Label { get; set; }
        public int HitCount { get; set; }
        public string Description { get; set; }
        public bool Entitled { get; set; } = true;
        public string Path { get; set; }
        public bool HasChildren { get; set; }
        public List<SymbolSearchFolder> Children { get; } = new List<SymbolSearchFolder>();
    }
}
