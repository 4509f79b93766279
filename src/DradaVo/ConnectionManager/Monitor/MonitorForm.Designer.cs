using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DradaVo.ConnectionManager.Monitor {
    public partial class MonitorForm {
        #region Windows Form Designer generated code
        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) components.Dispose();

            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.groupBox_ConnectionStatus = new GroupBox();
            this.tbx_Description = new RichTextBox();
            this.tbx_Status = new RichTextBox();
            this.groupBox_Output = new GroupBox();
            this.tbx_Output = new RichTextBox();
            this.groupBox_Diagnostic = new GroupBox();
            this.rbt_IPAConnectionManager = new RadioButton();
            this.rbt_ZEConnectionManager = new RadioButton();
            this.rbt_CScreenConnectionManager = new RadioButton();
            this.rbt_ELJConnectionManager = new RadioButton();
            this.rbt_ZephyrConnectionManager = new RadioButton();
            this.rbt_SSOConnectionManager = new RadioButton();
            this.pnl_ControlPanel = new Panel();
            this.btn_Close = new Button();
            this.rbt_LauncherConnectionManager = new RadioButton();
            this.rbt_ConnectionManager = new RadioButton();
            this.tbx_Log = new RichTextBox();
            this.statusStrip = new StatusStrip();
            this.statusBar = new ToolStripStatusLabel();
            this.toolTip_Log = new ToolTip( this.components );
            this.groupBox_Input = new GroupBox();
            this.tbx_Input = new RichTextBox();
            this.rbt_WELSALIOConnectionManager = new RadioButton();
            this.rbt_IDAPIConnectionManager = new RadioButton();
            this.groupBox_ConnectionStatus.SuspendLayout();
            this.groupBox_Output.SuspendLayout();
            this.groupBox_Diagnostic.SuspendLayout();
            this.pnl_ControlPanel.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.groupBox_Input.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_ConnectionStatus
            // 
            this.groupBox_ConnectionStatus.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.groupBox_ConnectionStatus.Controls.Add( this.tbx_Description );
            this.groupBox_ConnectionStatus.Controls.Add( this.tbx_Status );
            this.groupBox_ConnectionStatus.Location = new Point( 418, 12 );
            this.groupBox_ConnectionStatus.Name = "groupBox_ConnectionStatus";
            this.groupBox_ConnectionStatus.Size = new Size( 375, 200 );
            this.groupBox_ConnectionStatus.TabIndex = 1;
            this.groupBox_ConnectionStatus.TabStop = false;
            this.groupBox_ConnectionStatus.Text = "Connection Status:";
            // 
            // tbx_Description
            // 
            this.tbx_Description.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )
            | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.tbx_Description.Location = new Point( 6, 94 );
            this.tbx_Description.Name = "tbx_Description";
            this.tbx_Description.ReadOnly = true;
            this.tbx_Description.Size = new Size( 362, 100 );
            this.tbx_Description.TabIndex = 1;
            this.tbx_Description.Text = "";
            this.tbx_Description.LinkClicked += OnLinkClicked;
            // 
            // tbx_Status
            // 
            this.tbx_Status.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )
            | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.tbx_Status.Location = new Point( 6, 19 );
            this.tbx_Status.Name = "tbx_Status";
            this.tbx_Status.ReadOnly = true;
            this.tbx_Status.Size = new Size( 362, 69 );
            this.tbx_Status.TabIndex = 0;
            this.tbx_Status.Text = "";
            // 
            // groupBox_Output
            // 
            this.groupBox_Output.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Top | AnchorStyles.Right ) ) );
            this.groupBox_Output.Controls.Add( this.tbx_Output );
            this.groupBox_Output.Location = new Point( 799, 12 );
            this.groupBox_Output.Name = "groupBox_Output";
            this.groupBox_Output.Size = new Size( 400, 200 );
            this.groupBox_Output.TabIndex = 2;
            this.groupBox_Output.TabStop = false;
            this.groupBox_Output.Text = "Output:";
            // 
            // tbx_Output
            // 
            this.tbx_Output.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )
            | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.tbx_Output.Location = new Point( 6, 19 );
            this.tbx_Output.Name = "tbx_Output";
            this.tbx_Output.ReadOnly = true;
            this.tbx_Output.Size = new Size( 388, 174 );
            this.tbx_Output.TabIndex = 0;
            this.tbx_Output.Text = "";
            this.tbx_Output.LinkClicked += OnLinkClicked;
            // 
            // groupBox_Diagnostic
            // 
            this.groupBox_Diagnostic.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )
            | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_IDAPIConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_WELSALIOConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_IPAConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_ZEConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_CScreenConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_ELJConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_ZephyrConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_SSOConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.pnl_ControlPanel );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_LauncherConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.rbt_ConnectionManager );
            this.groupBox_Diagnostic.Controls.Add( this.tbx_Log );
            this.groupBox_Diagnostic.Location = new Point( 12, 218 );
            this.groupBox_Diagnostic.Name = "groupBox_Diagnostic";
            this.groupBox_Diagnostic.Size = new Size( 1187, 331 );
            this.groupBox_Diagnostic.TabIndex = 3;
            this.groupBox_Diagnostic.TabStop = false;
            this.groupBox_Diagnostic.Text = "Diagnostic:";
            // 
            // rbt_IPAConnectionManager
            // 
            this.rbt_IPAConnectionManager.AutoSize = true;
            this.rbt_IPAConnectionManager.Location = new Point( 448, 19 );
            this.rbt_IPAConnectionManager.Name = "rbt_IPAConnectionManager";
            this.rbt_IPAConnectionManager.Size = new Size( 42, 17 );
            this.rbt_IPAConnectionManager.TabIndex = 6;
            this.rbt_IPAConnectionManager.Text = "IPA";
            this.rbt_IPAConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_IPAConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // rbt_ZEConnectionManager
            // 
            this.rbt_ZEConnectionManager.AutoSize = true;
            this.rbt_ZEConnectionManager.Location = new Point( 608, 19 );
            this.rbt_ZEConnectionManager.Name = "rbt_ZEConnectionManager";
            this.rbt_ZEConnectionManager.Size = new Size( 39, 17 );
            this.rbt_ZEConnectionManager.TabIndex = 9;
            this.rbt_ZEConnectionManager.Text = "ZE";
            this.rbt_ZEConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_ZEConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // rbt_CScreenConnectionManager
            // 
            this.rbt_CScreenConnectionManager.AutoSize = true;
            this.rbt_CScreenConnectionManager.Location = new Point( 378, 19 );
            this.rbt_CScreenConnectionManager.Name = "rbt_CScreenConnectionManager";
            this.rbt_CScreenConnectionManager.Size = new Size( 64, 17 );
            this.rbt_CScreenConnectionManager.TabIndex = 5;
            this.rbt_CScreenConnectionManager.Text = "Cscreen";
            this.rbt_CScreenConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_CScreenConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // rbt_ELJConnectionManager
            // 
            this.rbt_ELJConnectionManager.AutoSize = true;
            this.rbt_ELJConnectionManager.Location = new Point( 329, 19 );
            this.rbt_ELJConnectionManager.Name = "rbt_ELJConnectionManager";
            this.rbt_ELJConnectionManager.Size = new Size( 43, 17 );
            this.rbt_ELJConnectionManager.TabIndex = 4;
            this.rbt_ELJConnectionManager.Text = "ELJ";
            this.rbt_ELJConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_ELJConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // rbt_ZephyrConnectionManager
            // 
            this.rbt_ZephyrConnectionManager.AutoSize = true;
            this.rbt_ZephyrConnectionManager.Location = new Point( 265, 19 );
            this.rbt_ZephyrConnectionManager.Name = "rbt_ZephyrConnectionManager";
            this.rbt_ZephyrConnectionManager.Size = new Size( 58, 17 );
            this.rbt_ZephyrConnectionManager.TabIndex = 3;
            this.rbt_ZephyrConnectionManager.Text = "Zephyr";
            this.rbt_ZephyrConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_ZephyrConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // rbt_SSOConnectionManager
            // 
            this.rbt_SSOConnectionManager.AutoSize = true;
            this.rbt_SSOConnectionManager.Location = new Point( 212, 19 );
            this.rbt_SSOConnectionManager.Name = "rbt_SSOConnectionManager";
            this.rbt_SSOConnectionManager.Size = new Size( 47, 17 );
            this.rbt_SSOConnectionManager.TabIndex = 2;
            this.rbt_SSOConnectionManager.Text = "SSO";
            this.rbt_SSOConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_SSOConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // pnl_ControlPanel
            // 
            this.pnl_ControlPanel.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Bottom | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.pnl_ControlPanel.Controls.Add( this.btn_Close );
            this.pnl_ControlPanel.Location = new Point( 6, 283 );
            this.pnl_ControlPanel.Name = "pnl_ControlPanel";
            this.pnl_ControlPanel.Size = new Size( 1175, 35 );
            this.pnl_ControlPanel.TabIndex = 9;
            // 
            // btn_Close
            // 
            this.btn_Close.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.btn_Close.Location = new Point( 1067, 7 );
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new Size( 95, 23 );
            this.btn_Close.TabIndex = 1;
            this.btn_Close.Text = "Close";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += this.btn_Close_Click;
            // 
            // rbt_LauncherConnectionManager
            // 
            this.rbt_LauncherConnectionManager.AutoSize = true;
            this.rbt_LauncherConnectionManager.Location = new Point( 136, 19 );
            this.rbt_LauncherConnectionManager.Name = "rbt_LauncherConnectionManager";
            this.rbt_LauncherConnectionManager.Size = new Size( 70, 17 );
            this.rbt_LauncherConnectionManager.TabIndex = 1;
            this.rbt_LauncherConnectionManager.Text = "Launcher";
            this.rbt_LauncherConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_LauncherConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // rbt_ConnectionManager
            // 
            this.rbt_ConnectionManager.AutoSize = true;
            this.rbt_ConnectionManager.Checked = true;
            this.rbt_ConnectionManager.Location = new Point( 6, 19 );
            this.rbt_ConnectionManager.Name = "rbt_ConnectionManager";
            this.rbt_ConnectionManager.Size = new Size( 124, 17 );
            this.rbt_ConnectionManager.TabIndex = 0;
            this.rbt_ConnectionManager.TabStop = true;
            this.rbt_ConnectionManager.Text = "Connection Manager";
            this.rbt_ConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_ConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // tbx_Log
            // 
            this.tbx_Log.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )
            | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.tbx_Log.ForeColor = SystemColors.WindowText;
            this.tbx_Log.Location = new Point( 6, 44 );
            this.tbx_Log.Name = "tbx_Log";
            this.tbx_Log.ReadOnly = true;
            this.tbx_Log.Size = new Size( 1175, 233 );
            this.tbx_Log.TabIndex = 8;
            this.tbx_Log.Text = "";
            this.toolTip_Log.SetToolTip( this.tbx_Log, "test" );
            this.tbx_Log.LinkClicked += OnLinkClicked;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange( new ToolStripItem[] {
            this.statusBar} );
            this.statusStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new Point( 0, 539 );
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.ShowItemToolTips = true;
            this.statusStrip.Size = new Size( 1210, 22 );
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 4;
            // 
            // statusBar
            // 
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new Size( 0, 17 );
            this.statusBar.Spring = true;
            this.statusBar.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // groupBox_Input
            // 
            this.groupBox_Input.Controls.Add( this.tbx_Input );
            this.groupBox_Input.Location = new Point( 12, 12 );
            this.groupBox_Input.Name = "groupBox_Input";
            this.groupBox_Input.Size = new Size( 400, 200 );
            this.groupBox_Input.TabIndex = 0;
            this.groupBox_Input.TabStop = false;
            this.groupBox_Input.Text = "Input:";
            // 
            // tbx_Input
            // 
            this.tbx_Input.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )
            | AnchorStyles.Left )
            | AnchorStyles.Right ) ) );
            this.tbx_Input.Location = new Point( 6, 19 );
            this.tbx_Input.Name = "tbx_Input";
            this.tbx_Input.ReadOnly = true;
            this.tbx_Input.Size = new Size( 388, 175 );
            this.tbx_Input.TabIndex = 0;
            this.tbx_Input.Text = "";
            this.tbx_Input.LinkClicked += OnLinkClicked;
            // 
            // rbt_WELSALIOConnectionManager
            // 
            this.rbt_WELSALIOConnectionManager.AutoSize = true;
            this.rbt_WELSALIOConnectionManager.Location = new Point( 496, 19 );
            this.rbt_WELSALIOConnectionManager.Name = "rbt_WELSALIOConnectionManager";
            this.rbt_WELSALIOConnectionManager.Size = new Size( 50, 17 );
            this.rbt_WELSALIOConnectionManager.TabIndex = 7;
            this.rbt_WELSALIOConnectionManager.Text = "WELSALIO";
            this.rbt_WELSALIOConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_WELSALIOConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // rbt_IDAPIConnectionManager
            // 
            this.rbt_IDAPIConnectionManager.AutoSize = true;
            this.rbt_IDAPIConnectionManager.Location = new Point( 552, 19 );
            this.rbt_IDAPIConnectionManager.Name = "rbt_IDAPIConnectionManager";
            this.rbt_IDAPIConnectionManager.Size = new Size( 53, 17 );
            this.rbt_IDAPIConnectionManager.TabIndex = 8;
            this.rbt_IDAPIConnectionManager.Text = "IDAPI";
            this.rbt_IDAPIConnectionManager.UseVisualStyleBackColor = true;
            this.rbt_IDAPIConnectionManager.CheckedChanged += this.rbt_CheckedChanged;
            // 
            // MonitorForm
            // 
            this.AutoScaleDimensions = new SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size( 1210, 561 );
            this.Controls.Add( this.groupBox_Input );
            this.Controls.Add( this.statusStrip );
            this.Controls.Add( this.groupBox_Diagnostic );
            this.Controls.Add( this.groupBox_Output );
            this.Controls.Add( this.groupBox_ConnectionStatus );
            this.Name = "MonitorForm";
            this.Text = "Connection Monitor";
            this.FormClosing += OnFormClosing;
            this.groupBox_ConnectionStatus.ResumeLayout( false );
            this.groupBox_Output.ResumeLayout( false );
            this.groupBox_Diagnostic.ResumeLayout( false );
            this.groupBox_Diagnostic.PerformLayout();
            this.pnl_ControlPanel.ResumeLayout( false );
            this.statusStrip.ResumeLayout( false );
            this.statusStrip.PerformLayout();
            this.groupBox_Input.ResumeLayout( false );
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion
    }
}
