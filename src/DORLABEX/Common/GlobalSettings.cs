/*
 * Gives each managed thread its own GlobalSettings, cached by thread ID, that reads settings
 * through a subscribing ReadGlobalSettingsService. Construction either starts an asynchronous read
 * on provider threads, or initializes and waits up to 5000 for a reply elsewhere. Every update
 * raises OnChanged. Instance exposes the current read view through the implicit conversion.
 * NullDisplaySettings keeps three null-display choices, for volume, string/date and number values,
 * and packs them into a three-character code.
 */
namespace DORLABEX.Common
{

    using System;
    using System.Diagnostics;
    using System.Collections.Concurrent;

    using CU.Core;
    using CU.ShMem;
    using DORLABEX.Base;
    using DORLABEX.Common.Processors;
    using DORLABEX.Common.Services;

    /// <summary>
    /// A singleton readable GlobalSettings that is always up-to-date with the rep file.
    /// </summary>
    public class GlobalSettings : IDisposable
    {
        /// <summary>
        /// A shortcut for global instance of Global Settings Read View
        /// </summary>
        public static TGlobalSettingsView Instance => GlobalInstance;

        /// <summary>
        /// Instance per threads holding its own dedicated read/suscribe status services
        /// </summary>
        private static readonly ConcurrentDictionary<int, GlobalSettings> _instances = new ConcurrentDictionary<int, GlobalSettings>();

        /// <summary>
        /// Get or create an instantance for the current thread id
        /// </summary>
        public static GlobalSettings GlobalInstance => _instances.GetOrAdd( Environment.CurrentManagedThreadId, new Func<int, GlobalSettings>( _ => new GlobalSettings() ) );

        /// <summary>
        /// Holds the read view and the subscription for this thread's instance.
        /// </summary>
        private readonly ReadGlobalSettingsService _readSettingsSvc;

        private event Action<GlobalSettings> _onChanged;
        /// <summary>
        /// The add accessor both registers the handler and, when the service already has a good
        /// reply, calls it right away with this instance.
        /// </summary>
        public event Action<GlobalSettings> OnChanged
        {
            add
            {
                _onChanged += value;

                // Workaround for bug in publishing.
                if (_readSettingsSvc.IsReady && !_readSettingsSvc.IsError)
                    value( this );
            }
            remove => _onChanged -= value;
        }

        /// <summary>
        /// The request object is disposed at the end of the using block, after the service has been
        /// started with it.
        /// </summary>
        private GlobalSettings()
        {
            using (var readSettings = new XLReadGlobalSettings())
            {
                readSettings.IsSnapshot.Set( false );
                _readSettingsSvc = new ReadGlobalSettingsService();

                // Provider threads do not block: the asynchronous read is started and its task
                // discarded, so the view may not be filled when the constructor returns.
                if (ProviderNode.Instance.IsProviderThread)
                {
                    var _ = _readSettingsSvc.GetRpViewAsync( readSettings, client => _onChanged?.Invoke( this ), reloadIfReplyPending: false );
                }
                else
                {
                    // InitXX org the method automatically subscribes if not a snapshot
                    _readSettingsSvc.Init( readSettings, _ => _onChanged?.Invoke( this ) );
                    // Other threads block until a reply arrives or the 5000 wait runs out.
                    NodeSvcUtil.WaitForReply( _readSettingsSvc.InnerNodeSvc, 5000 );
                }
            }
        }

        /// <summary>
        /// Instance depends on this conversion, which returns whatever RpView the service holds at
        /// that moment.
        /// </summary>
        public static implicit operator TGlobalSettingsView( GlobalSettings settings ) => settings._readSettingsSvc.RpView;

        #region IDisposable Support

        private volatile bool _disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The flag makes repeat calls harmless: the service is disposed only once, whatever the
        /// value of disposing.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if (!_disposedValue)
            {
                _readSettingsSvc?.Dispose();
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose( true );
        }

        #endregion  IDisposable Support
    }

    /// <summary>
    /// Each option is stored as an enum but moves through text as the first character of its
    /// display string.
    /// </summary>
    public class NullDisplaySettings
    {
        public const string StrBlank = "Blank";
        public const string StrNA = "N/A";
        public const string StrZero = "0";

        /// <summary>
        /// Lists which options each value kind offers; volume has no N/A option.
        /// </summary>
        public static readonly string[] StringAndDateOptions = new string[] { StrBlank, StrNA };
        public static readonly string[] NumberOptions = new string[] { StrBlank, StrNA, StrZero };
        public static readonly string[] VolumeOptions = new string[] { StrBlank, StrZero };

        /// <summary>
        /// Every character of "BBB" falls to the default branch of decodeOptionChar, so all three
        /// options become Blank.
        /// </summary>
        public static readonly string DefaultText = "BBB";

        public static bool IsBlankOption( string option ) => option == StrBlank;

        public NullDisplaySettings() { }
        /// <summary>
        /// Text that cannot be decoded leaves the default in place, so all three options are Blank.
        /// </summary>
        public NullDisplaySettings( string text )
        {
            if (!decode( text ))
                decode( DefaultText );
        }

        /// <summary>
        /// Only the first character is read, so "N/A" sets NA, "0" sets Zero and "Blank" or an
        /// empty string sets Blank.
        /// </summary>
        public string StringAndDateText { get => encodeOptionText( StringAndDate ); set => StringAndDate = decodeOptionText( value ); }
        public string NumberText { get => encodeOptionText( Number ); set => Number = decodeOptionText( value ); }
        /// <summary>
        /// Setting false gives Blank, never NA.
        /// </summary>
        public bool VolumeAsZeroFlag { get => Volume == ENullDisplayOption.Zero; set => Volume = value ? ENullDisplayOption.Zero : ENullDisplayOption.Blank; }

        #region  Encoding/Decoding
        public string Text
        {
            get => encode();
            set
            {
                if (!decode( value ))
                    decode( DefaultText );
            }
        }

        /// <summary>
        /// Character order is Volume, StringAndDate, Number; for example Zero, NA, Blank encodes as
        /// "0NB".
        /// </summary>
        string encode()
        {
            Debug.Assert( DefaultText.Length == 3 );
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append( encodeOptionChar( Volume ) );
            output.Append( encodeOptionChar( StringAndDate ) );
            output.Append( encodeOptionChar( Number ) );
            return output.ToString();
        }

        bool decode( string s )
        {
            // Strings shorter than three characters are rejected without changing any option;
            // characters after the third are ignored.
            if (string.IsNullOrEmpty( s ) || s.Length < 3)
                return false;

            Volume = decodeOptionChar( s[0] );
            StringAndDate = decodeOptionChar( s[1] );
            Number = decodeOptionChar( s[2] );
            return true;
        }

        static string encodeOptionText( ENullDisplayOption option )
        {
            switch (option)
            {
                case ENullDisplayOption.Blank: return StrBlank;
                case ENullDisplayOption.NA: return StrNA;
                case ENullDisplayOption.Zero: return StrZero;
            }
            // An enum value with no case fails in debug builds and is shown as Blank.
            Debug.Fail( option + " is an unexpected option value" );
            return StrBlank;
        }

        static ENullDisplayOption decodeOptionText( string text )
        {
            if (string.IsNullOrEmpty( text ))
                return ENullDisplayOption.Blank;

            return decodeOptionChar( text[0] );
        }

        static char encodeOptionChar( ENullDisplayOption option )
        {
            return encodeOptionText( option )[0];
        }

        static ENullDisplayOption decodeOptionChar( char c )
        {
            // Matching ignores case, and 'T' also means Zero; any other character, 'B' included,
            // means Blank.
            switch (char.ToUpper( c ))
            {
                case 'N': return ENullDisplayOption.NA;
                case '0': return ENullDisplayOption.Zero;
                case 'T': return ENullDisplayOption.Zero;
                default: return ENullDisplayOption.Blank;
            }
        }
        #endregion

        #region Properties
        public ENullDisplayOption StringAndDate { get; set; }
        public ENullDisplayOption Number { get; set; }
        public ENullDisplayOption Volume { get; set; }
        #endregion
    }
}
