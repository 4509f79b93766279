/*
 * Shows one connection manager at a time: the root manager given to the constructor and its nested
 * managers are offered through radio buttons, each tagged with an interface type, and checking one
 * picks the first manager whose runtime type fits that interface. Swapping the current manager
 * moves the status and log subscriptions from the old manager to the new one, clears the log and
 * redraws the input, status, description and output boxes. The setter and both event handlers
 * re-post themselves to the UI thread with Invoke and return early once the form is disposed.
 */
using Microsoft.CSharp.RuntimeBinder;
using DradaVo.ConnectionManager.CScreen.Interfaces;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.ELJ.Interfaces;
using DradaVo.ConnectionManager.IDAPI.Interfaces;
using DradaVo.ConnectionManager.Interfaces;
using DradaVo.ConnectionManager.IPA.Interfaces;
using DradaVo.ConnectionManager.WELSALIO.Interfaces;
using DradaVo.ConnectionManager.Launcher.Interfaces;
using DradaVo.ConnectionManager.SSO.Interfaces;
using DradaVo.ConnectionManager.ZE.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using IConnectionManager = DradaVo.ConnectionManager.Interfaces.IConnectionManager;
using ICommonConnectionManager = DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager;

namespace DradaVo.ConnectionManager.Monitor {
    public partial class MonitorForm : Form {
        /// <summary>
        /// Root manager passed to the constructor and the source of every candidate in
        /// ConnectionManagers; it is not reassigned after construction.
        /// </summary>
        private readonly IConnectionManager _connectionManager = default;
        /// <summary>
        /// Manager currently shown, and the one whose OnStatusChanged and OnLogUpdated events this
        /// form is subscribed to.
        /// </summary>
        private ICommonConnectionManager _currentConnectionManager = default;
        /// <summary>
        /// Holds designer components such as the log tooltip; released by the Dispose override.
        /// </summary>
        private IContainer components = default;
        private GroupBox groupBox_ConnectionStatus;
        private GroupBox groupBox_Output;
        private RichTextBox tbx_Status;
        private GroupBox groupBox_Diagnostic;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusBar;
        private RichTextBox tbx_Description;
        private RichTextBox tbx_Output;
        private RichTextBox tbx_Log;
        private ToolTip toolTip_Log;
        private RadioButton rbt_LauncherConnectionManager;
        private RadioButton rbt_ConnectionManager;
        private Panel pnl_ControlPanel;
        private GroupBox groupBox_Input;
        private RichTextBox tbx_Input;
        private Button btn_Close;
        private RadioButton rbt_ZEConnectionManager;
        private RadioButton rbt_CScreenConnectionManager;
        private RadioButton rbt_ELJConnectionManager;
        private RadioButton rbt_ZephyrConnectionManager;
        private RadioButton rbt_SSOConnectionManager;
        private RadioButton rbt_IPAConnectionManager;
        private RadioButton rbt_IDAPIConnectionManager;
        private RadioButton rbt_WELSALIOConnectionManager;

        /// <summary>
        /// Candidates in fixed order, root first and then each nested manager. If the root is null
        /// every entry is null, and any nested property may also be null, so callers must skip
        /// nulls. The order settles ties: the first candidate assignable to a tag wins.
        /// </summary>
        private IEnumerable<ICommonConnectionManager> ConnectionManagers {
            get {
                yield return _connectionManager; yield return _connectionManager?.CScreenConnectionManager;
                yield return _connectionManager?.ELJConnectionManager; yield return _connectionManager?.LauncherConnectionManager;
                yield return _connectionManager?.SSOConnectionManager; yield return _connectionManager?.ZEConnectionManager;
                yield return _connectionManager?.ZephyrConnectionManager; yield return _connectionManager?.IPAConnectionManager;
                yield return _connectionManager?.WELSALIOConnectionManager; yield return _connectionManager?.IDAPIConnectionManager;

                yield break;
            }
        }
        public ICommonConnectionManager CurrentConnectionManager {
            get { return _currentConnectionManager; }
            // Unsubscribes the old manager before replacing it, so its events stop reaching this
            // form. Assigning the same manager again still detaches it, reattaches it and clears
            // the log.
            private set {
                if( IsDisposed ) return;
                if( InvokeRequired ) { Invoke( ( Action )( () => { CurrentConnectionManager = value; } ) ); return; }

                if( _currentConnectionManager is not null ) {
                    _currentConnectionManager.OnStatusChanged -= OnStatusChanged;
                    _currentConnectionManager.OnLogUpdated -= OnLogUpdated;
                }

                /* User Interface Interactive Elements Mutation */ tbx_Log.Text = string.Empty;
                /* Backing Store Setter                         */ _currentConnectionManager = value;

                if( _currentConnectionManager is not null ) {
                    _currentConnectionManager.OnLogUpdated += OnLogUpdated;
                    _currentConnectionManager.OnStatusChanged += OnStatusChanged;
                    // Status id 0 only triggers a full redraw, so the boxes are filled at once
                    // instead of waiting for the manager's first event.
                    OnStatusChanged( sender: _currentConnectionManager, statusId: 0 );
                    /* ------------ All UI Elements are Updated upon the Event Invocation ------------ */
                } else
                    /* -------------------------- Reset all UI Elements -------------------------- */
                    tbx_Input.Text = tbx_Status.Text = tbx_Description.Text = tbx_Output.Text = string.Empty;
            }
        }

        /// <summary>
        /// rbt_ConnectionManager is checked in InitializeComponent before its CheckedChanged
        /// handler is attached, so no event selects the root; the last line of this constructor
        /// does that directly.
        /// </summary>
        public MonitorForm( IConnectionManager connectionManager ) {
            InitializeComponent();

            #region [Assign Connection Managers to the corresponding radio buttons]
            // Each tag is the interface type that rbt_CheckedChanged tests against the runtime
            // type of each candidate.
            rbt_ConnectionManager.Tag = typeof( IConnectionManager );
            rbt_CScreenConnectionManager.Tag = typeof( ICScreenConnectionManager );
            rbt_ELJConnectionManager.Tag = typeof( IELJConnectionManager );
            rbt_LauncherConnectionManager.Tag = typeof( ILauncherConnectionManager );
            rbt_SSOConnectionManager.Tag = typeof( ISSOConnectionManager );
            rbt_ZEConnectionManager.Tag = typeof( IZEConnectionManager );
            rbt_ZephyrConnectionManager.Tag = typeof( IZephyrConnectionManager );
            rbt_IPAConnectionManager.Tag = typeof( IIPAConnectionManager );
            rbt_WELSALIOConnectionManager.Tag = typeof( IITDSConnectionManager );
            rbt_IDAPIConnectionManager.Tag = typeof( IIDAPIConnectionManager );
            #endregion

            CurrentConnectionManager = _connectionManager = connectionManager;
        }

        #region [Event Handlers]
        /// <summary>
        /// Detaches from the current manager, so events raised after the form closes no longer call
        /// into it.
        /// </summary>
        private void OnFormClosing( object sender, FormClosingEventArgs e ) {
            if( _currentConnectionManager is ICommonConnectionManager currentConnectionManager ) {
                currentConnectionManager.OnStatusChanged -= OnStatusChanged;
                currentConnectionManager.OnLogUpdated -= OnLogUpdated;
            }
        }

        private void OnLogUpdated( ICommonConnectionManager sender, string message ) {
            if( IsDisposed ) return;
            if( InvokeRequired ) { Invoke( ( Action )( () => { OnLogUpdated( sender, message ); } ) ); return; }

            // Scrolls to the end before and after appending, so the view stays on the newest line;
            // each message is followed by a newline.
            tbx_Log.SelectionStart = tbx_Log.TextLength;
            tbx_Log.ScrollToCaret();
            tbx_Log.AppendText( message );
            tbx_Log.AppendText( System.Environment.NewLine );
            tbx_Log.SelectionStart = tbx_Log.TextLength;
            tbx_Log.ScrollToCaret();
        }

        private void OnStatusChanged( ICommonConnectionManager sender, int statusId ) {
            if( IsDisposed ) return; 
            if( InvokeRequired ) { Invoke( ( Action )( () => { OnStatusChanged( sender, statusId ); } ) ); return; }

            // All four boxes are cleared first, so a null sender leaves them empty.
            tbx_Input.Text = tbx_Status.Text = tbx_Description.Text = tbx_Output.Text = string.Empty;
            if( sender is not null ) {
                // This local shadows the field and refers to the sender. Input and Output are
                // bound at run time against the sender's actual type, so a sender without them
                // raises a RuntimeBinderException. Their properties are listed sorted by key.
                dynamic _connectionManager = sender;
                tbx_Input.AppendKeyValuePairs( ( ( object )_connectionManager.Input ).ToPropertyValuePairs().OrderBy( it => it.Key ) );
                tbx_Status.Text = sender.GetStatus();
                tbx_Description.Text = sender.GetStatusDescription();
                tbx_Output.AppendKeyValuePairs( ( ( object )_connectionManager.Output ).ToPropertyValuePairs().OrderBy( it => it.Key ) );
            }
        }

        /// <summary>
        /// CheckedChanged also fires for the button being unchecked; only the newly checked one
        /// acts. Example: checking SSO selects the first non-null candidate whose type implements
        /// ISSOConnectionManager, or null if none does, which blanks the boxes.
        /// </summary>
        private void rbt_CheckedChanged( object sender, System.EventArgs e ) {
            if( ( sender is RadioButton rb ) && rb.Checked )
                CurrentConnectionManager = ConnectionManagers.FirstOrDefault(
                    it => ( it is not null ) && ( ( Type )rb.Tag ).IsAssignableFrom( it.GetType() )
                );
        }

        private void OnLinkClicked( object sender, LinkClickedEventArgs e ) {
            // Null or blank link text is ignored; any other text is passed to Process.Start to
            // open.
            if( !string.IsNullOrWhiteSpace( e?.LinkText ) ) Process.Start( e.LinkText );
        }

        private void btn_Close_Click( object sender, System.EventArgs e ) {
            // Close raises FormClosing, which detaches the event handlers.
            Close();
        }
        #endregion
    }
}
