/*
 * Reads and writes the CScreen configuration entry: the update class stores each assigned property
 * in Content under that property's own member name, and the struct view reads a stored record back
 * by the same member names. No key is spelled out; each comes from CallerMemberName. A property's
 * name is therefore its storage key, and renaming it on only the writer or only the reader leaves
 * the two out of step.
 */
namespace DORLABEX.Base
{
    public class XLReadCScreenSettings : XLReadFileConfiguration
    {
        public XLReadCScreenSettings()
        {
            Name.Set("CScreen");
        }
    }
    
    public class XLUpdateCScreenSettings : XLUpdateFileConfiguration
    {
        public XLUpdateCScreenSettings()
        {
            Name.Set("CScreen");
        }

        /// <summary>
        /// CallerMemberName fills name with the calling property, so setting Url stores the value
        /// under the key Url. The string and bool setters reach this FlatHandle parameter through
        /// implicit conversions.
        /// </summary>
        private void Set(CU.ShMem.FlatHandle value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            Content.Set(name, value);
        }

        public string Url { set => Set(value); }
        public string User { set => Set(value); }
        public string Password { set => Set(value); }
        public bool OverrideSSO { set => Set(value); }
    }

    public struct TCScreenSettingsView
    {
        private readonly CU.ShMem.TVarRecordView _params;                      
                                                                              
        public string Url => Get().GetString();                               
        public string User => Get().GetString();                     
        public string Password => Get().GetString();
        public bool OverrideSSO => Get().GetBool();
                                                                              
        private TCScreenSettingsView(CU.ShMem.TVarRecordView @params)                  
        {                                                                     
            _params = @params;                                                
        }                               
                                  
        /// <summary>
        /// As in the writer, the property name becomes the lookup key, so reading Url fetches the
        /// value stored under Url.
        /// </summary>
        private CU.ShMem.TVarView Get([System.Runtime.CompilerServices.CallerMemberName] string property = null)                      
        {                                                                     
            return _params.GetValue(property);                                
        }                                                                     
        
        public static implicit operator CU.ShMem.TVarRecordView(TCScreenSettingsView @params)
        {
            return @params._params;
        }

        /// <summary>
        /// With conversions in both directions, a raw TVarRecordView can be passed where this
        /// wrapper is expected, and the reverse.
        /// </summary>
        public static implicit operator TCScreenSettingsView(CU.ShMem.TVarRecordView @params)
        {
            return new TCScreenSettingsView(@params);
        }
    }
}
