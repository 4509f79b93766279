/*
 * Reads and writes the GlobalSettings configuration as named values. The update class turns each
 * write-only property into a keyed entry in Content. The view struct reads an entry back using
 * each getter's own name as the key, so a setting round-trips only while both sides use the same
 * property name. Both request classes set the same Name, which ties them to one configuration.
 */
namespace DORLABEX.Base
{
    using System.Runtime.CompilerServices;
    using CU.ShMem;


    public class XLReadGlobalSettings : XLReadFileConfiguration
    {
        public XLReadGlobalSettings()
        {
            this.Name.Set("GlobalSettings");
        }
    }


    public class XLUpdateGlobalSettings : XLUpdateFileConfiguration
    {
        public XLUpdateGlobalSettings()
        {
            this.Name.Set("GlobalSettings");
        }

        /// <summary>
        /// Stores the value under name. Every setter passes nameof explicitly, so the key is the
        /// property name either way. Each bool, double, string or long value reaches here through
        /// an implicit conversion to FlatHandle.
        /// </summary>
        private void Set(FlatHandle value, [CallerMemberName] string name = null)
            => this.Content.Set(name, value);

        /// <summary>
        /// The properties are setters only. Writing a property records it in Content, and writing
        /// the same property again calls Set again with the same key.
        /// </summary>
        public bool ShowBalloonTooltips { set => this.Set(value, nameof(this.ShowBalloonTooltips)); }
        public bool ShowDescription { set => this.Set(value, nameof(this.ShowDescription)); }
        public bool ShowSearchAutoSuggest { set => this.Set(value, nameof(this.ShowSearchAutoSuggest)); }
        public bool ShowEmpty { set => this.Set(value, nameof(this.ShowEmpty)); }
        public bool OverrideServerSettings { set => this.Set(value, nameof(this.OverrideServerSettings)); }
        public bool AddInLogging { set => this.Set(value, nameof(this.AddInLogging)); }
        public bool ConnectionLogging { set => this.Set(value, nameof(this.ConnectionLogging)); }
        public bool UseQAProtocol { set => this.Set(value, nameof(this.UseQAProtocol)); }
        public double InterestRate { set => this.Set(value, nameof(this.InterestRate)); }
        public double DividendRate { set => this.Set(value, nameof(this.DividendRate)); }
        public string OptionsPrice { set => this.Set(value, nameof(this.OptionsPrice)); }
        public string UnderlyingPrice { set => this.Set(value, nameof(this.UnderlyingPrice)); }
        public string QuotesDate { set => this.Set(value, nameof(this.QuotesDate)); }
        public string QuotesTime { set => this.Set(value, nameof(this.QuotesTime)); }
        public string TimelineIntraday { set => this.Set(value, nameof(this.TimelineIntraday)); }
        public string TimelineDWM { set => this.Set(value, nameof(this.TimelineDWM)); }
        public long UpdateFrequency { set => this.Set(value, nameof(this.UpdateFrequency)); }
        public long MaxFrequent { set => this.Set(value, nameof(this.MaxFrequent)); }
        public long MaxRecent { set => this.Set(value, nameof(this.MaxRecent)); }
        public long RecurringRefreshFrequency { set => this.Set(value, nameof(this.RecurringRefreshFrequency)); }
        public bool IsQBStopped { set => this.Set(value, nameof(this.IsQBStopped)); }
    }


    /// <summary>
    /// Wraps a variable record view and reads settings by name. Conversion from TVarRecordView is
    /// implicit, so a record view can be assigned directly.
    /// </summary>
    public struct TGlobalSettingsView
    {
        private readonly TVarRecordView _params;

        /// <summary>
        /// Each getter calls Get with no argument, so CallerMemberName supplies the property name
        /// as the key. The Get* call then picks the value type, which is paired with the type of
        /// the same-named setter in XLUpdateGlobalSettings.
        /// </summary>
        public bool ShowBalloonTooltips => this.Get().GetBool();
        public bool AddInLogging => this.Get().GetBool();
        public bool ConnectionLogging => this.Get().GetBool();
        public bool ShowDescription => this.Get().GetBool();
        public bool ShowSearchAutoSuggest => this.Get().GetBool();
        public bool ShowEmpty => this.Get().GetBool();
        public bool OverrideServerSettings => this.Get().GetBool();
        public bool UseQAProtocol => this.Get().GetBool();
        public double InterestRate => this.Get().GetDouble();
        public double DividendRate => this.Get().GetDouble();
        public string OptionsPrice => this.Get().GetString();
        public string UnderlyingPrice => this.Get().GetString();
        public string QuotesDate => this.Get().GetString();
        public string QuotesTime => this.Get().GetString();
        public string TimelineIntraday => this.Get().GetString();
        public string TimelineDWM => this.Get().GetString();
        public long UpdateFrequency => this.Get().GetLong();
        public long MaxFrequent => this.Get().GetLong();
        public long MaxRecent => this.Get().GetLong();
        public long RecurringRefreshFrequency => this.Get().GetLong();
        public bool IsQBStopped => this.Get().GetBool();

        /// <summary>
        /// This constructor is private, so views are made only through the implicit conversion
        /// below.
        /// </summary>
        private TGlobalSettingsView(TVarRecordView @params) => this._params = @params;
        /// <summary>
        /// The property argument defaults to the caller's member name; passing a different name
        /// would read a different key.
        /// </summary>
        private TVarView Get([CallerMemberName] string property = null) => this._params.GetValue(property);
        public static implicit operator TVarRecordView(TGlobalSettingsView @params) => @params._params;
        public static implicit operator TGlobalSettingsView(TVarRecordView @params) => new TGlobalSettingsView(@params);
    }
}
