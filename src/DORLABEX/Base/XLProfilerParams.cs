/*
 * Reads and updates a configuration named "Profiler" stored as named values. The update class
 * writes each property under the property's own name, and TProfilerView reads a value back by that
 * same name from a variant record view, so the write side and the read side stay paired through
 * those names.
 */
using System.Runtime.CompilerServices;

using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLReadProfiler : XLReadFileConfiguration
    {
        public XLReadProfiler()
        {
            Name.Set("Profiler");
        }
    }

    public class XLUpdateProfiler : XLUpdateFileConfiguration
    {
        public XLUpdateProfiler()
        {
            Name.Set("Profiler");
        }

        /// <summary>
        /// CallerMemberName fills name with the calling property's name, so a value set through
        /// EETimePerKBars is stored under the key "EETimePerKBars".
        /// </summary>
        private void Set(FlatHandle value, [CallerMemberName]string name = null)
        {
            Content.Set((TStringParam)name, value);
        }

        public long EETimePerKBars { set { Set((FlatHandle)value); } }
    }

    public struct TProfilerView
    {
        private readonly TVarRecordView _params;

        /// <summary>
        /// Looks up the value under the key "EETimePerKBars", supplied by CallerMemberName, which
        /// matches the key the update setter writes. Renaming either property breaks the pairing.
        /// </summary>
        public long EETimePerKBars { get { return Get().GetLong(); } }

        private TProfilerView(TVarRecordView @params)
        {
            _params = @params;
        }

        private TVarView Get([CallerMemberName]string property = null)
        {
            return _params.GetValue(property);
        }

        public static implicit operator TVarRecordView(TProfilerView @params)
        {
            return @params._params;
        }

        /// <summary>
        /// Lets any variant record view be treated as a profiler view with no explicit wrapping;
        /// the reverse conversion above gets the wrapped view back.
        /// </summary>
        public static implicit operator TProfilerView(TVarRecordView @params)
        {
            return new TProfilerView(@params);
        }
    }
}
