using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Threading;

using CU.Core.Misc;


namespace WeldeFen
{
	public partial class FPMainForm : System.Windows.Forms.Form, ExternalCommandReceiver
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Designer-generated layout; edits here are overwritten when the form is regenerated in
		/// the designer.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FPMainForm));
			this.myTabs = new System.Windows.Forms.TabControl();
			this.tpStatus = new System.Windows.Forms.TabPage();
			this.btnStatistics = new System.Windows.Forms.Button();
			this.chkShowAdvancedOptions = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnNotifications = new System.Windows.Forms.Button();
			this.laInfoConnectedSince = new System.Windows.Forms.Label();
			this.laInfoUsername = new System.Windows.Forms.Label();
			this.laInfoServerPort = new System.Windows.Forms.Label();
			this.laInfoServerAddress = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.grpSymbols = new System.Windows.Forms.GroupBox();
			this.laFlavor = new System.Windows.Forms.Label();
			this.laInfoRecordLimit = new System.Windows.Forms.Label();
			this.laInfoTotalRecords = new System.Windows.Forms.Label();
			this.laInfoSnapshots = new System.Windows.Forms.Label();
			this.laInfoActiveRecords = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tpQBSupport = new System.Windows.Forms.TabPage();
			this.laQBCurrentCompany = new System.Windows.Forms.Label();
			this.label41 = new System.Windows.Forms.Label();
			this.btnQBSetCompany = new System.Windows.Forms.Button();
			this.label36 = new System.Windows.Forms.Label();
			this.cbQuoteBoardCompanies = new System.Windows.Forms.ComboBox();
			this.tpConnection = new System.Windows.Forms.TabPage();
			this.laPrefer = new System.Windows.Forms.Label();
			this.cbPreferLORRETOR = new System.Windows.Forms.ComboBox();
			this.btnConnectionMonitor = new System.Windows.Forms.Button();
			this.btn_ConnectionTestRun = new System.Windows.Forms.Button();
			this.btnResetConnection = new System.Windows.Forms.Button();
			this.chkSSOOverride = new System.Windows.Forms.CheckBox();
			this.chkAutoConnect = new System.Windows.Forms.CheckBox();
			this.cbServer = new System.Windows.Forms.ComboBox();
			this.btnSetConnection = new System.Windows.Forms.Button();
			this.txtServerURL = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.rbConnHTTP = new System.Windows.Forms.RadioButton();
			this.rbConnSSL = new System.Windows.Forms.RadioButton();
			this.rbConnAlt = new System.Windows.Forms.RadioButton();
			this.rbConnPrimary = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this.rbConnAutomatic = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtUsername = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tpBlackScholes = new System.Windows.Forms.TabPage();
			this.tbUnderlyingPriceToUse = new System.Windows.Forms.TextBox();
			this.tbOptionsPriceToUse = new System.Windows.Forms.TextBox();
			this.tbDividendRateToUse = new System.Windows.Forms.TextBox();
			this.tbInterestRateToUse = new System.Windows.Forms.TextBox();
			this.btnBSSetParameters = new System.Windows.Forms.Button();
			this.cbBSUnderlyingPrice = new System.Windows.Forms.ComboBox();
			this.cbBSOptionsPrice = new System.Windows.Forms.ComboBox();
			this.udBSDividendRate = new System.Windows.Forms.NumericUpDown();
			this.udBSInterestRate = new System.Windows.Forms.NumericUpDown();
			this.label40 = new System.Windows.Forms.Label();
			this.label39 = new System.Windows.Forms.Label();
			this.label38 = new System.Windows.Forms.Label();
			this.label37 = new System.Windows.Forms.Label();
			this.chkBSOverrideServerSettings = new System.Windows.Forms.CheckBox();
			this.tpCscreen = new System.Windows.Forms.TabPage();
			this.txtCSServerURL = new System.Windows.Forms.TextBox();
			this.txtRecurringRefreshFrequency = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.chkCscreenOverride = new System.Windows.Forms.CheckBox();
			this.btnSetCscreenParameters = new System.Windows.Forms.Button();
			this.label19 = new System.Windows.Forms.Label();
			this.txtCSPassword = new System.Windows.Forms.TextBox();
			this.txtCSUsername = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.tpIPAConnection = new System.Windows.Forms.TabPage();
			this.txtIPAServerURL = new System.Windows.Forms.TextBox();
			this.chkIPAOverride = new System.Windows.Forms.CheckBox();
			this.btnSetIPAParameters = new System.Windows.Forms.Button();
			this.label23 = new System.Windows.Forms.Label();
			this.txtIPAPassword = new System.Windows.Forms.TextBox();
			this.txtIPAUsername = new System.Windows.Forms.TextBox();
			this.label24 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.tpZEConnection = new System.Windows.Forms.TabPage();
			this.chkUseZE = new System.Windows.Forms.CheckBox();
			this.btnSetZEParameters = new System.Windows.Forms.Button();
			this.txtZEClientID = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.txtZEAddress = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.txtZEPassword = new System.Windows.Forms.TextBox();
			this.txtZEUsername = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.tpPublisherParameters = new System.Windows.Forms.TabPage();
			this.btnClearProfiler = new System.Windows.Forms.Button();
			this.btnShowProfiler = new System.Windows.Forms.Button();
			this.chkSvcLogging = new System.Windows.Forms.CheckBox();
			this.cbConnLogLevel = new System.Windows.Forms.ComboBox();
			this.chkConnLogging = new System.Windows.Forms.CheckBox();
			this.btnGenerateException = new System.Windows.Forms.Button();
			this.cbAddInLogLevel = new System.Windows.Forms.ComboBox();
			this.chkAddInLogging = new System.Windows.Forms.CheckBox();
			this.chkShowBalloonTooltips = new System.Windows.Forms.CheckBox();
			this.tpProxy = new System.Windows.Forms.TabPage();
			this.chkProxyCheckConnection = new System.Windows.Forms.CheckBox();
			this.btnSetProxyParameters = new System.Windows.Forms.Button();
			this.rbHTTPUseInternal = new System.Windows.Forms.RadioButton();
			this.grpHTTP = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbHTTPUseSpecificCredentials = new System.Windows.Forms.RadioButton();
			this.rbHTTPUseNetworkCredentials = new System.Windows.Forms.RadioButton();
			this.rbHTTPUseDefaultCredentials = new System.Windows.Forms.RadioButton();
			this.txtProxyDomain = new System.Windows.Forms.TextBox();
			this.laHTTPProxyDomain = new System.Windows.Forms.Label();
			this.txtProxyPassword = new System.Windows.Forms.TextBox();
			this.laHTTPProxyPassword = new System.Windows.Forms.Label();
			this.txtProxyUsername = new System.Windows.Forms.TextBox();
			this.laHTTPProxyUsername = new System.Windows.Forms.Label();
			this.txtHTTPPort = new System.Windows.Forms.TextBox();
			this.laHTTPPort = new System.Windows.Forms.Label();
			this.txtHTTPAddress = new System.Windows.Forms.TextBox();
			this.rbHTTPUseSpecific = new System.Windows.Forms.RadioButton();
			this.rbHTTPBypassProxy = new System.Windows.Forms.RadioButton();
			this.rbHTTPUseSystem = new System.Windows.Forms.RadioButton();
			this.tpTest = new System.Windows.Forms.TabPage();
			this.tpQA = new System.Windows.Forms.TabPage();
			this.chkQAUseProto = new System.Windows.Forms.CheckBox();
			this.tpOptionCalculator = new System.Windows.Forms.TabPage();
			this.groupBoxOutput = new System.Windows.Forms.GroupBox();
			this.tbRho = new System.Windows.Forms.TextBox();
			this.tbVega = new System.Windows.Forms.TextBox();
			this.tbTheta = new System.Windows.Forms.TextBox();
			this.tbGamma = new System.Windows.Forms.TextBox();
			this.tbDelta = new System.Windows.Forms.TextBox();
			this.label35 = new System.Windows.Forms.Label();
			this.label34 = new System.Windows.Forms.Label();
			this.label33 = new System.Windows.Forms.Label();
			this.label32 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.nudVolatility = new System.Windows.Forms.NumericUpDown();
			this.rbVolatility = new System.Windows.Forms.RadioButton();
			this.rbPremium = new System.Windows.Forms.RadioButton();
			this.nudPremium = new System.Windows.Forms.NumericUpDown();
			this.groupBoxInput = new System.Windows.Forms.GroupBox();
			this.dtpDivDate = new System.Windows.Forms.DateTimePicker();
			this.lblDivDate = new System.Windows.Forms.Label();
			this.nudDivCycle = new System.Windows.Forms.NumericUpDown();
			this.lblDivCycle = new System.Windows.Forms.Label();
			this.nudDividendRate = new System.Windows.Forms.NumericUpDown();
			this.labelDividend = new System.Windows.Forms.Label();
			this.cbAssetType = new System.Windows.Forms.ComboBox();
			this.nudInterestRate = new System.Windows.Forms.NumericUpDown();
			this.nupDaysPerYear = new System.Windows.Forms.NumericUpDown();
			this.nudDaysToExpiration = new System.Windows.Forms.NumericUpDown();
			this.nudStrikePrice = new System.Windows.Forms.NumericUpDown();
			this.nudUnderlierPrice = new System.Windows.Forms.NumericUpDown();
			this.label30 = new System.Windows.Forms.Label();
			this.label29 = new System.Windows.Forms.Label();
			this.label28 = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.rbPut = new System.Windows.Forms.RadioButton();
			this.rbCall = new System.Windows.Forms.RadioButton();
			this.label22 = new System.Windows.Forms.Label();
			this.myStatusStrip = new System.Windows.Forms.StatusStrip();
			this.myStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.myTltRecurringRefreshFrequency = new System.Windows.Forms.ToolTip(this.components);
			this.myTabs.SuspendLayout();
			this.tpStatus.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grpSymbols.SuspendLayout();
			this.tpQBSupport.SuspendLayout();
			this.tpConnection.SuspendLayout();
			this.tpBlackScholes.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udBSDividendRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udBSInterestRate)).BeginInit();
			this.tpCscreen.SuspendLayout();
			this.tpIPAConnection.SuspendLayout();
			this.tpZEConnection.SuspendLayout();
			this.tpPublisherParameters.SuspendLayout();
			this.tpProxy.SuspendLayout();
			this.grpHTTP.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tpQA.SuspendLayout();
			this.tpOptionCalculator.SuspendLayout();
			this.groupBoxOutput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudVolatility)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPremium)).BeginInit();
			this.groupBoxInput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudDivCycle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDividendRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudInterestRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupDaysPerYear)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDaysToExpiration)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudStrikePrice)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudUnderlierPrice)).BeginInit();
			this.myStatusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// myTabs
			// 
			this.myTabs.Controls.Add(this.tpStatus);
			this.myTabs.Controls.Add(this.tpQBSupport);
			this.myTabs.Controls.Add(this.tpConnection);
			this.myTabs.Controls.Add(this.tpBlackScholes);
			this.myTabs.Controls.Add(this.tpCscreen);
			this.myTabs.Controls.Add(this.tpIPAConnection);
			this.myTabs.Controls.Add(this.tpZEConnection);
			this.myTabs.Controls.Add(this.tpPublisherParameters);
			this.myTabs.Controls.Add(this.tpProxy);
			this.myTabs.Controls.Add(this.tpTest);
			this.myTabs.Controls.Add(this.tpQA);
			this.myTabs.Controls.Add(this.tpOptionCalculator);
			this.myTabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.myTabs.Location = new System.Drawing.Point(0, 0);
			this.myTabs.Name = "myTabs";
			this.myTabs.SelectedIndex = 0;
			this.myTabs.Size = new System.Drawing.Size(499, 373);
			this.myTabs.TabIndex = 0;
			this.myTabs.SelectedIndexChanged += new System.EventHandler(this.myTabs_SelectedIndexChanged);
			// 
			// tpStatus
			// 
			this.tpStatus.BackColor = System.Drawing.SystemColors.Control;
			this.tpStatus.Controls.Add(this.btnStatistics);
			this.tpStatus.Controls.Add(this.chkShowAdvancedOptions);
			this.tpStatus.Controls.Add(this.btnNotifications);
			this.tpStatus.Controls.Add(this.groupBox1);
			this.tpStatus.Controls.Add(this.grpSymbols);
			this.tpStatus.Location = new System.Drawing.Point(4, 22);
			this.tpStatus.Name = "tpStatus";
			this.tpStatus.Size = new System.Drawing.Size(491, 347);
			this.tpStatus.TabIndex = 2;
			this.tpStatus.Text = "Status";
			// 
			// btnStatistics
			// 
			this.btnStatistics.Enabled = false;
			this.btnStatistics.Location = new System.Drawing.Point(370, 210);
			this.btnStatistics.Name = "btnStatistics";
			this.btnStatistics.Size = new System.Drawing.Size(105, 23);
			this.btnStatistics.TabIndex = 13;
			this.btnStatistics.Text = "Statistics";
			this.btnStatistics.UseVisualStyleBackColor = true;
			this.btnStatistics.Click += new System.EventHandler(this.btnStatistics_Click);
			// 
			// chkShowAdvancedOptions
			// 
			this.chkShowAdvancedOptions.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkShowAdvancedOptions.AutoSize = true;
			this.chkShowAdvancedOptions.Location = new System.Drawing.Point(370, 237);
			this.chkShowAdvancedOptions.Name = "chkShowAdvancedOptions";
			this.chkShowAdvancedOptions.Size = new System.Drawing.Size(105, 23);
			this.chkShowAdvancedOptions.TabIndex = 12;
			this.chkShowAdvancedOptions.Text = "Advanced Options";
			this.chkShowAdvancedOptions.UseVisualStyleBackColor = true;
			this.chkShowAdvancedOptions.CheckedChanged += new System.EventHandler(this.chkShowAdvancedOptions_CheckedChanged);
			// 
			// btnNotifications
			// 
			this.btnNotifications.Enabled = false;
			this.btnNotifications.Location = new System.Drawing.Point(370, 183);
			this.btnNotifications.Name = "btnNotifications";
			this.btnNotifications.Size = new System.Drawing.Size(105, 23);
			this.btnNotifications.TabIndex = 14;
			this.btnNotifications.Text = "Notifications";
			this.btnNotifications.UseVisualStyleBackColor = true;
			this.btnNotifications.Click += new System.EventHandler(this.btnNotifications_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.laInfoConnectedSince);
			this.groupBox1.Controls.Add(this.laInfoUsername);
			this.groupBox1.Controls.Add(this.laInfoServerPort);
			this.groupBox1.Controls.Add(this.laInfoServerAddress);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Location = new System.Drawing.Point(4, 137);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(474, 128);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Server Info";
			// 
			// laInfoConnectedSince
			// 
			this.laInfoConnectedSince.Location = new System.Drawing.Point(147, 101);
			this.laInfoConnectedSince.Name = "laInfoConnectedSince";
			this.laInfoConnectedSince.Size = new System.Drawing.Size(155, 13);
			this.laInfoConnectedSince.TabIndex = 10;
			// 
			// laInfoUsername
			// 
			this.laInfoUsername.AutoSize = true;
			this.laInfoUsername.Location = new System.Drawing.Point(78, 77);
			this.laInfoUsername.Name = "laInfoUsername";
			this.laInfoUsername.Size = new System.Drawing.Size(0, 13);
			this.laInfoUsername.TabIndex = 9;
			// 
			// laInfoServerPort
			// 
			this.laInfoServerPort.Location = new System.Drawing.Point(78, 53);
			this.laInfoServerPort.Name = "laInfoServerPort";
			this.laInfoServerPort.Size = new System.Drawing.Size(95, 13);
			this.laInfoServerPort.TabIndex = 8;
			// 
			// laInfoServerAddress
			// 
			this.laInfoServerAddress.Location = new System.Drawing.Point(78, 29);
			this.laInfoServerAddress.Name = "laInfoServerAddress";
			this.laInfoServerAddress.Size = new System.Drawing.Size(238, 13);
			this.laInfoServerAddress.TabIndex = 8;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(19, 101);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(91, 13);
			this.label12.TabIndex = 4;
			this.label12.Text = "Connected Since:";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(19, 77);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(33, 13);
			this.label11.TabIndex = 3;
			this.label11.Text = "User:";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(19, 53);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(31, 13);
			this.label10.TabIndex = 2;
			this.label10.Text = "Port:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(19, 29);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(43, 13);
			this.label9.TabIndex = 1;
			this.label9.Text = "Server:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// grpSymbols
			// 
			this.grpSymbols.Controls.Add(this.laFlavor);
			this.grpSymbols.Controls.Add(this.laInfoRecordLimit);
			this.grpSymbols.Controls.Add(this.laInfoTotalRecords);
			this.grpSymbols.Controls.Add(this.laInfoSnapshots);
			this.grpSymbols.Controls.Add(this.laInfoActiveRecords);
			this.grpSymbols.Controls.Add(this.label8);
			this.grpSymbols.Controls.Add(this.label7);
			this.grpSymbols.Controls.Add(this.label6);
			this.grpSymbols.Controls.Add(this.label5);
			this.grpSymbols.Location = new System.Drawing.Point(4, 4);
			this.grpSymbols.Name = "grpSymbols";
			this.grpSymbols.Size = new System.Drawing.Size(474, 127);
			this.grpSymbols.TabIndex = 0;
			this.grpSymbols.TabStop = false;
			this.grpSymbols.Text = "Symbol Count Info";
			// 
			// laFlavor
			// 
			this.laFlavor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.laFlavor.Location = new System.Drawing.Point(350, 11);
			this.laFlavor.Name = "laFlavor";
			this.laFlavor.Size = new System.Drawing.Size(124, 21);
			this.laFlavor.TabIndex = 10;
			this.laFlavor.Text = "[]";
			this.laFlavor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// laInfoRecordLimit
			// 
			this.laInfoRecordLimit.Location = new System.Drawing.Point(135, 99);
			this.laInfoRecordLimit.Name = "laInfoRecordLimit";
			this.laInfoRecordLimit.Size = new System.Drawing.Size(54, 14);
			this.laInfoRecordLimit.TabIndex = 7;
			this.laInfoRecordLimit.Text = "0";
			this.laInfoRecordLimit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// laInfoTotalRecords
			// 
			this.laInfoTotalRecords.Location = new System.Drawing.Point(135, 76);
			this.laInfoTotalRecords.Name = "laInfoTotalRecords";
			this.laInfoTotalRecords.Size = new System.Drawing.Size(54, 14);
			this.laInfoTotalRecords.TabIndex = 6;
			this.laInfoTotalRecords.Text = "0";
			this.laInfoTotalRecords.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// laInfoSnapshots
			// 
			this.laInfoSnapshots.Location = new System.Drawing.Point(135, 53);
			this.laInfoSnapshots.Name = "laInfoSnapshots";
			this.laInfoSnapshots.Size = new System.Drawing.Size(54, 14);
			this.laInfoSnapshots.TabIndex = 5;
			this.laInfoSnapshots.Text = "0";
			this.laInfoSnapshots.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// laInfoActiveRecords
			// 
			this.laInfoActiveRecords.Location = new System.Drawing.Point(135, 29);
			this.laInfoActiveRecords.Name = "laInfoActiveRecords";
			this.laInfoActiveRecords.Size = new System.Drawing.Size(54, 14);
			this.laInfoActiveRecords.TabIndex = 4;
			this.laInfoActiveRecords.Text = "0";
			this.laInfoActiveRecords.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(19, 99);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(69, 13);
			this.label8.TabIndex = 3;
			this.label8.Text = "Record Limit:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(19, 76);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(77, 13);
			this.label7.TabIndex = 2;
			this.label7.Text = "Total Records:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(19, 53);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(98, 13);
			this.label6.TabIndex = 1;
			this.label6.Text = "Snapshot Symbols:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(19, 30);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(83, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "Active Records:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tpQBSupport
			// 
			this.tpQBSupport.BackColor = System.Drawing.SystemColors.Control;
			this.tpQBSupport.Controls.Add(this.laQBCurrentCompany);
			this.tpQBSupport.Controls.Add(this.label41);
			this.tpQBSupport.Controls.Add(this.btnQBSetCompany);
			this.tpQBSupport.Controls.Add(this.label36);
			this.tpQBSupport.Controls.Add(this.cbQuoteBoardCompanies);
			this.tpQBSupport.Location = new System.Drawing.Point(4, 22);
			this.tpQBSupport.Name = "tpQBSupport";
			this.tpQBSupport.Size = new System.Drawing.Size(491, 347);
			this.tpQBSupport.TabIndex = 10;
			this.tpQBSupport.Text = "QB Support";
			// 
			// laQBCurrentCompany
			// 
			this.laQBCurrentCompany.AutoSize = true;
			this.laQBCurrentCompany.Location = new System.Drawing.Point(130, 130);
			this.laQBCurrentCompany.Name = "laQBCurrentCompany";
			this.laQBCurrentCompany.Size = new System.Drawing.Size(42, 13);
			this.laQBCurrentCompany.TabIndex = 28;
			this.laQBCurrentCompany.Text = "Default";
			// 
			// label41
			// 
			this.label41.AutoSize = true;
			this.label41.Location = new System.Drawing.Point(37, 130);
			this.label41.Name = "label41";
			this.label41.Size = new System.Drawing.Size(96, 13);
			this.label41.TabIndex = 27;
			this.label41.Text = "Current Company:";
			// 
			// btnQBSetCompany
			// 
			this.btnQBSetCompany.Location = new System.Drawing.Point(348, 76);
			this.btnQBSetCompany.Name = "btnQBSetCompany";
			this.btnQBSetCompany.Size = new System.Drawing.Size(107, 21);
			this.btnQBSetCompany.TabIndex = 26;
			this.btnQBSetCompany.Text = "Set Company";
			this.btnQBSetCompany.UseVisualStyleBackColor = true;
			this.btnQBSetCompany.Click += new System.EventHandler(this.btnQBSetCompany_Click);
			// 
			// label36
			// 
			this.label36.AutoSize = true;
			this.label36.Location = new System.Drawing.Point(37, 30);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(52, 13);
			this.label36.TabIndex = 1;
			this.label36.Text = "Company";
			// 
			// cbQuoteBoardCompanies
			// 
			this.cbQuoteBoardCompanies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbQuoteBoardCompanies.FormattingEnabled = true;
			this.cbQuoteBoardCompanies.Location = new System.Drawing.Point(37, 49);
			this.cbQuoteBoardCompanies.Name = "cbQuoteBoardCompanies";
			this.cbQuoteBoardCompanies.Size = new System.Drawing.Size(418, 21);
			this.cbQuoteBoardCompanies.TabIndex = 0;
			// 
			// tpConnection
			// 
			this.tpConnection.BackColor = System.Drawing.SystemColors.Control;
			this.tpConnection.Controls.Add(this.laPrefer);
			this.tpConnection.Controls.Add(this.cbPreferLORRETOR);
			this.tpConnection.Controls.Add(this.btnConnectionMonitor);
			this.tpConnection.Controls.Add(this.btn_ConnectionTestRun);
			this.tpConnection.Controls.Add(this.btnResetConnection);
			this.tpConnection.Controls.Add(this.chkSSOOverride);
			this.tpConnection.Controls.Add(this.chkAutoConnect);
			this.tpConnection.Controls.Add(this.cbServer);
			this.tpConnection.Controls.Add(this.btnSetConnection);
			this.tpConnection.Controls.Add(this.txtServerURL);
			this.tpConnection.Controls.Add(this.label13);
			this.tpConnection.Controls.Add(this.rbConnHTTP);
			this.tpConnection.Controls.Add(this.rbConnSSL);
			this.tpConnection.Controls.Add(this.rbConnAlt);
			this.tpConnection.Controls.Add(this.rbConnPrimary);
			this.tpConnection.Controls.Add(this.label4);
			this.tpConnection.Controls.Add(this.rbConnAutomatic);
			this.tpConnection.Controls.Add(this.label3);
			this.tpConnection.Controls.Add(this.txtPassword);
			this.tpConnection.Controls.Add(this.txtUsername);
			this.tpConnection.Controls.Add(this.label2);
			this.tpConnection.Controls.Add(this.label1);
			this.tpConnection.Location = new System.Drawing.Point(4, 22);
			this.tpConnection.Name = "tpConnection";
			this.tpConnection.Padding = new System.Windows.Forms.Padding(3);
			this.tpConnection.Size = new System.Drawing.Size(491, 347);
			this.tpConnection.TabIndex = 0;
			this.tpConnection.Text = "Connection";
			// 
			// laPrefer
			// 
			this.laPrefer.Location = new System.Drawing.Point(22, 126);
			this.laPrefer.Name = "laPrefer";
			this.laPrefer.Size = new System.Drawing.Size(68, 13);
			this.laPrefer.TabIndex = 8;
			this.laPrefer.Text = "Prefer:";
			this.laPrefer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbPreferLORRETOR
			// 
			this.cbPreferLORRETOR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPreferLORRETOR.FormattingEnabled = true;
			this.cbPreferLORRETOR.Items.AddRange(new object[] {
            "CONNECT MA",
            "LORRETOR"});
			this.cbPreferLORRETOR.Location = new System.Drawing.Point(96, 123);
			this.cbPreferLORRETOR.Name = "cbPreferLORRETOR";
			this.cbPreferLORRETOR.Size = new System.Drawing.Size(119, 21);
			this.cbPreferLORRETOR.TabIndex = 9;
			// 
			// btnConnectionMonitor
			// 
			this.btnConnectionMonitor.Location = new System.Drawing.Point(368, 171);
			this.btnConnectionMonitor.Name = "btnConnectionMonitor";
			this.btnConnectionMonitor.Size = new System.Drawing.Size(110, 21);
			this.btnConnectionMonitor.TabIndex = 19;
			this.btnConnectionMonitor.TabStop = false;
			this.btnConnectionMonitor.Text = "Monitor";
			this.btnConnectionMonitor.UseVisualStyleBackColor = true;
			this.btnConnectionMonitor.Click += new System.EventHandler(this.btnConnectionMonitor_Click);
			// 
			// btn_ConnectionTestRun
			// 
			this.btn_ConnectionTestRun.Location = new System.Drawing.Point(368, 196);
			this.btn_ConnectionTestRun.Name = "btn_ConnectionTestRun";
			this.btn_ConnectionTestRun.Size = new System.Drawing.Size(110, 21);
			this.btn_ConnectionTestRun.TabIndex = 21;
			this.btn_ConnectionTestRun.TabStop = false;
			this.btn_ConnectionTestRun.Text = "Diagnostics";
			this.btn_ConnectionTestRun.UseVisualStyleBackColor = true;
			this.btn_ConnectionTestRun.Click += new System.EventHandler(this.btn_ConnectionTestRun_Click);
			// 
			// btnResetConnection
			// 
			this.btnResetConnection.Location = new System.Drawing.Point(371, 29);
			this.btnResetConnection.Name = "btnResetConnection";
			this.btnResetConnection.Size = new System.Drawing.Size(107, 21);
			this.btnResetConnection.TabIndex = 18;
			this.btnResetConnection.TabStop = false;
			this.btnResetConnection.Text = "Reset Credentials";
			this.btnResetConnection.UseVisualStyleBackColor = true;
			this.btnResetConnection.Click += new System.EventHandler(this.btnResetConnection_Click);
			// 
			// chkSSOOverride
			// 
			this.chkSSOOverride.AutoSize = true;
			this.chkSSOOverride.Location = new System.Drawing.Point(25, 10);
			this.chkSSOOverride.Name = "chkSSOOverride";
			this.chkSSOOverride.Size = new System.Drawing.Size(231, 17);
			this.chkSSOOverride.TabIndex = 0;
			this.chkSSOOverride.Text = "Override ICE Launcher/SSO authentication";
			this.chkSSOOverride.UseVisualStyleBackColor = true;
			this.chkSSOOverride.CheckedChanged += new System.EventHandler(this.chkSSOOverride_CheckedChanged);
			// 
			// chkAutoConnect
			// 
			this.chkAutoConnect.AutoSize = true;
			this.chkAutoConnect.Location = new System.Drawing.Point(25, 304);
			this.chkAutoConnect.Name = "chkAutoConnect";
			this.chkAutoConnect.Size = new System.Drawing.Size(120, 17);
			this.chkAutoConnect.TabIndex = 17;
			this.chkAutoConnect.Text = "Connect on Startup";
			this.chkAutoConnect.UseVisualStyleBackColor = true;
			this.chkAutoConnect.CheckedChanged += new System.EventHandler(this.chkAutoConnect_CheckedChanged);
			// 
			// cbServer
			// 
			this.cbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbServer.FormattingEnabled = true;
			this.cbServer.Items.AddRange(new object[] {
            "Production",
            "Staging",
            "UAT2/FT",
            "UAT2/PT",
            "(UAT2)/QA",
            "Custom"});
			this.cbServer.Location = new System.Drawing.Point(96, 93);
			this.cbServer.Name = "cbServer";
			this.cbServer.Size = new System.Drawing.Size(119, 21);
			this.cbServer.TabIndex = 6;
			this.cbServer.SelectedIndexChanged += new System.EventHandler(this.cbServer_SelectedIndexChanged);
			// 
			// btnSetConnection
			// 
			this.btnSetConnection.Location = new System.Drawing.Point(371, 274);
			this.btnSetConnection.Name = "btnSetConnection";
			this.btnSetConnection.Size = new System.Drawing.Size(107, 21);
			this.btnSetConnection.TabIndex = 20;
			this.btnSetConnection.Text = "Set Parameters";
			this.btnSetConnection.UseVisualStyleBackColor = true;
			this.btnSetConnection.Click += new System.EventHandler(this.btnSetConnection_Click);
			// 
			// txtServerURL
			// 
			this.txtServerURL.Enabled = false;
			this.txtServerURL.Location = new System.Drawing.Point(228, 93);
			this.txtServerURL.Name = "txtServerURL";
			this.txtServerURL.Size = new System.Drawing.Size(250, 21);
			this.txtServerURL.TabIndex = 7;
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(22, 96);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(68, 13);
			this.label13.TabIndex = 5;
			this.label13.Text = "Server URL:";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// rbConnHTTP
			// 
			this.rbConnHTTP.AutoSize = true;
			this.rbConnHTTP.Enabled = false;
			this.rbConnHTTP.Location = new System.Drawing.Point(48, 278);
			this.rbConnHTTP.Name = "rbConnHTTP";
			this.rbConnHTTP.Size = new System.Drawing.Size(156, 17);
			this.rbConnHTTP.TabIndex = 16;
			this.rbConnHTTP.Text = "Use HTTP tunneling port 80";
			this.rbConnHTTP.UseVisualStyleBackColor = true;
			this.rbConnHTTP.Visible = false;
			// 
			// rbConnSSL
			// 
			this.rbConnSSL.AutoSize = true;
			this.rbConnSSL.Location = new System.Drawing.Point(48, 259);
			this.rbConnSSL.Name = "rbConnSSL";
			this.rbConnSSL.Size = new System.Drawing.Size(87, 17);
			this.rbConnSSL.TabIndex = 15;
			this.rbConnSSL.Text = "Use port 443";
			this.rbConnSSL.UseVisualStyleBackColor = true;
			// 
			// rbConnAlt
			// 
			this.rbConnAlt.AutoSize = true;
			this.rbConnAlt.Location = new System.Drawing.Point(48, 240);
			this.rbConnAlt.Name = "rbConnAlt";
			this.rbConnAlt.Size = new System.Drawing.Size(81, 17);
			this.rbConnAlt.TabIndex = 14;
			this.rbConnAlt.Text = "Use port 80";
			this.rbConnAlt.UseVisualStyleBackColor = true;
			// 
			// rbConnPrimary
			// 
			this.rbConnPrimary.AutoSize = true;
			this.rbConnPrimary.Location = new System.Drawing.Point(48, 221);
			this.rbConnPrimary.Name = "rbConnPrimary";
			this.rbConnPrimary.Size = new System.Drawing.Size(93, 17);
			this.rbConnPrimary.TabIndex = 13;
			this.rbConnPrimary.Text = "Use port 2812";
			this.rbConnPrimary.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(23, 204);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(111, 13);
			this.label4.TabIndex = 12;
			this.label4.Text = "Alternate connection:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// rbConnAutomatic
			// 
			this.rbConnAutomatic.AutoSize = true;
			this.rbConnAutomatic.Checked = true;
			this.rbConnAutomatic.Location = new System.Drawing.Point(48, 175);
			this.rbConnAutomatic.Name = "rbConnAutomatic";
			this.rbConnAutomatic.Size = new System.Drawing.Size(240, 17);
			this.rbConnAutomatic.TabIndex = 11;
			this.rbConnAutomatic.TabStop = true;
			this.rbConnAutomatic.Text = "Enable automatic connection (recommended)";
			this.rbConnAutomatic.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(23, 155);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(102, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "Primary connection:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(96, 62);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(119, 21);
			this.txtPassword.TabIndex = 4;
			// 
			// txtUsername
			// 
			this.txtUsername.Location = new System.Drawing.Point(96, 33);
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.Size = new System.Drawing.Size(119, 21);
			this.txtUsername.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 66);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(68, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Password:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(22, 37);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Username:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tpBlackScholes
			// 
			this.tpBlackScholes.BackColor = System.Drawing.SystemColors.Control;
			this.tpBlackScholes.Controls.Add(this.tbUnderlyingPriceToUse);
			this.tpBlackScholes.Controls.Add(this.tbOptionsPriceToUse);
			this.tpBlackScholes.Controls.Add(this.tbDividendRateToUse);
			this.tpBlackScholes.Controls.Add(this.tbInterestRateToUse);
			this.tpBlackScholes.Controls.Add(this.btnBSSetParameters);
			this.tpBlackScholes.Controls.Add(this.cbBSUnderlyingPrice);
			this.tpBlackScholes.Controls.Add(this.cbBSOptionsPrice);
			this.tpBlackScholes.Controls.Add(this.udBSDividendRate);
			this.tpBlackScholes.Controls.Add(this.udBSInterestRate);
			this.tpBlackScholes.Controls.Add(this.label40);
			this.tpBlackScholes.Controls.Add(this.label39);
			this.tpBlackScholes.Controls.Add(this.label38);
			this.tpBlackScholes.Controls.Add(this.label37);
			this.tpBlackScholes.Controls.Add(this.chkBSOverrideServerSettings);
			this.tpBlackScholes.Location = new System.Drawing.Point(4, 22);
			this.tpBlackScholes.Name = "tpBlackScholes";
			this.tpBlackScholes.Size = new System.Drawing.Size(491, 347);
			this.tpBlackScholes.TabIndex = 11;
			this.tpBlackScholes.Text = "Black Scholes";
			// 
			// tbUnderlyingPriceToUse
			// 
			this.tbUnderlyingPriceToUse.Location = new System.Drawing.Point(224, 134);
			this.tbUnderlyingPriceToUse.Name = "tbUnderlyingPriceToUse";
			this.tbUnderlyingPriceToUse.ReadOnly = true;
			this.tbUnderlyingPriceToUse.Size = new System.Drawing.Size(74, 21);
			this.tbUnderlyingPriceToUse.TabIndex = 16;
			// 
			// tbOptionsPriceToUse
			// 
			this.tbOptionsPriceToUse.Location = new System.Drawing.Point(224, 103);
			this.tbOptionsPriceToUse.Name = "tbOptionsPriceToUse";
			this.tbOptionsPriceToUse.ReadOnly = true;
			this.tbOptionsPriceToUse.Size = new System.Drawing.Size(74, 21);
			this.tbOptionsPriceToUse.TabIndex = 15;
			// 
			// tbDividendRateToUse
			// 
			this.tbDividendRateToUse.Location = new System.Drawing.Point(224, 72);
			this.tbDividendRateToUse.Name = "tbDividendRateToUse";
			this.tbDividendRateToUse.ReadOnly = true;
			this.tbDividendRateToUse.Size = new System.Drawing.Size(74, 21);
			this.tbDividendRateToUse.TabIndex = 14;
			this.tbDividendRateToUse.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// tbInterestRateToUse
			// 
			this.tbInterestRateToUse.Location = new System.Drawing.Point(224, 41);
			this.tbInterestRateToUse.Name = "tbInterestRateToUse";
			this.tbInterestRateToUse.ReadOnly = true;
			this.tbInterestRateToUse.Size = new System.Drawing.Size(74, 21);
			this.tbInterestRateToUse.TabIndex = 13;
			this.tbInterestRateToUse.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// btnBSSetParameters
			// 
			this.btnBSSetParameters.Location = new System.Drawing.Point(360, 179);
			this.btnBSSetParameters.Name = "btnBSSetParameters";
			this.btnBSSetParameters.Size = new System.Drawing.Size(107, 21);
			this.btnBSSetParameters.TabIndex = 9;
			this.btnBSSetParameters.Text = "Set Parameters";
			this.btnBSSetParameters.UseVisualStyleBackColor = true;
			this.btnBSSetParameters.Click += new System.EventHandler(this.btnBSSetParameters_Click);
			// 
			// cbBSUnderlyingPrice
			// 
			this.cbBSUnderlyingPrice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBSUnderlyingPrice.FormattingEnabled = true;
			this.cbBSUnderlyingPrice.Location = new System.Drawing.Point(121, 133);
			this.cbBSUnderlyingPrice.Name = "cbBSUnderlyingPrice";
			this.cbBSUnderlyingPrice.Size = new System.Drawing.Size(90, 21);
			this.cbBSUnderlyingPrice.TabIndex = 8;
			this.cbBSUnderlyingPrice.SelectedIndexChanged += new System.EventHandler(this.cbBSUnderlyingPrice_SelectedIndexChanged);
			// 
			// cbBSOptionsPrice
			// 
			this.cbBSOptionsPrice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBSOptionsPrice.FormattingEnabled = true;
			this.cbBSOptionsPrice.Location = new System.Drawing.Point(122, 102);
			this.cbBSOptionsPrice.Name = "cbBSOptionsPrice";
			this.cbBSOptionsPrice.Size = new System.Drawing.Size(90, 21);
			this.cbBSOptionsPrice.TabIndex = 7;
			this.cbBSOptionsPrice.SelectedIndexChanged += new System.EventHandler(this.cbBSOptionsPrice_SelectedIndexChanged);
			// 
			// udBSDividendRate
			// 
			this.udBSDividendRate.DecimalPlaces = 3;
			this.udBSDividendRate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.udBSDividendRate.Location = new System.Drawing.Point(122, 71);
			this.udBSDividendRate.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.udBSDividendRate.Minimum = new decimal(new int[] {
            1000000,
            0,
            0,
            -2147483648});
			this.udBSDividendRate.Name = "udBSDividendRate";
			this.udBSDividendRate.Size = new System.Drawing.Size(89, 21);
			this.udBSDividendRate.TabIndex = 6;
			this.udBSDividendRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.udBSDividendRate.ThousandsSeparator = true;
			this.udBSDividendRate.Value = new decimal(new int[] {
            2000,
            0,
            0,
            196608});
			this.udBSDividendRate.ValueChanged += new System.EventHandler(this.udBSDividendRate_ValueChanged);
			// 
			// udBSInterestRate
			// 
			this.udBSInterestRate.DecimalPlaces = 3;
			this.udBSInterestRate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.udBSInterestRate.Location = new System.Drawing.Point(122, 40);
			this.udBSInterestRate.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.udBSInterestRate.Minimum = new decimal(new int[] {
            1000000,
            0,
            0,
            -2147483648});
			this.udBSInterestRate.Name = "udBSInterestRate";
			this.udBSInterestRate.Size = new System.Drawing.Size(89, 21);
			this.udBSInterestRate.TabIndex = 5;
			this.udBSInterestRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.udBSInterestRate.ThousandsSeparator = true;
			this.udBSInterestRate.Value = new decimal(new int[] {
            2000,
            0,
            0,
            196608});
			this.udBSInterestRate.ValueChanged += new System.EventHandler(this.udBSInterestRate_ValueChanged);
			// 
			// label40
			// 
			this.label40.AutoSize = true;
			this.label40.Location = new System.Drawing.Point(11, 137);
			this.label40.Name = "label40";
			this.label40.Size = new System.Drawing.Size(84, 13);
			this.label40.TabIndex = 4;
			this.label40.Text = "Underlying Price";
			// 
			// label39
			// 
			this.label39.AutoSize = true;
			this.label39.Location = new System.Drawing.Point(11, 106);
			this.label39.Name = "label39";
			this.label39.Size = new System.Drawing.Size(70, 13);
			this.label39.TabIndex = 3;
			this.label39.Text = "Options Price";
			// 
			// label38
			// 
			this.label38.AutoSize = true;
			this.label38.Location = new System.Drawing.Point(11, 75);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(96, 13);
			this.label38.TabIndex = 2;
			this.label38.Text = "Dividend Rate [%]";
			// 
			// label37
			// 
			this.label37.AutoSize = true;
			this.label37.Location = new System.Drawing.Point(11, 44);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(94, 13);
			this.label37.TabIndex = 1;
			this.label37.Text = "Interest Rate [%]";
			// 
			// chkBSOverrideServerSettings
			// 
			this.chkBSOverrideServerSettings.AutoSize = true;
			this.chkBSOverrideServerSettings.Location = new System.Drawing.Point(8, 9);
			this.chkBSOverrideServerSettings.Name = "chkBSOverrideServerSettings";
			this.chkBSOverrideServerSettings.Size = new System.Drawing.Size(145, 17);
			this.chkBSOverrideServerSettings.TabIndex = 0;
			this.chkBSOverrideServerSettings.Text = "Override Server Settings";
			this.chkBSOverrideServerSettings.UseVisualStyleBackColor = true;
			// 
			// tpCscreen
			// 
			this.tpCscreen.BackColor = System.Drawing.SystemColors.Control;
			this.tpCscreen.Controls.Add(this.txtCSServerURL);
			this.tpCscreen.Controls.Add(this.txtRecurringRefreshFrequency);
			this.tpCscreen.Controls.Add(this.label18);
			this.tpCscreen.Controls.Add(this.chkCscreenOverride);
			this.tpCscreen.Controls.Add(this.btnSetCscreenParameters);
			this.tpCscreen.Controls.Add(this.label19);
			this.tpCscreen.Controls.Add(this.txtCSPassword);
			this.tpCscreen.Controls.Add(this.txtCSUsername);
			this.tpCscreen.Controls.Add(this.label20);
			this.tpCscreen.Controls.Add(this.label21);
			this.tpCscreen.Location = new System.Drawing.Point(4, 22);
			this.tpCscreen.Name = "tpCscreen";
			this.tpCscreen.Size = new System.Drawing.Size(491, 347);
			this.tpCscreen.TabIndex = 7;
			this.tpCscreen.Text = "QuoteBoard";
			// 
			// txtCSServerURL
			// 
			this.txtCSServerURL.Location = new System.Drawing.Point(89, 108);
			this.txtCSServerURL.Name = "txtCSServerURL";
			this.txtCSServerURL.Size = new System.Drawing.Size(222, 21);
			this.txtCSServerURL.TabIndex = 48;
			this.txtCSServerURL.Text = "https://quotes.datavendor.example/api/v20";
			// 
			// txtRecurringRefreshFrequency
			// 
			this.txtRecurringRefreshFrequency.Location = new System.Drawing.Point(175, 142);
			this.txtRecurringRefreshFrequency.Name = "txtRecurringRefreshFrequency";
			this.txtRecurringRefreshFrequency.Size = new System.Drawing.Size(35, 21);
			this.txtRecurringRefreshFrequency.TabIndex = 47;
			this.txtRecurringRefreshFrequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.myTltRecurringRefreshFrequency.SetToolTip(this.txtRecurringRefreshFrequency, "in seconds");
			this.txtRecurringRefreshFrequency.Validating += new System.ComponentModel.CancelEventHandler(this.txtRecurringRefreshFrequency_Validating);
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(17, 145);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(152, 13);
			this.label18.TabIndex = 46;
			this.label18.Text = "Recurring Refresh Frequency:";
			this.myTltRecurringRefreshFrequency.SetToolTip(this.label18, "in seconds");
			// 
			// chkCscreenOverride
			// 
			this.chkCscreenOverride.AutoSize = true;
			this.chkCscreenOverride.Location = new System.Drawing.Point(18, 16);
			this.chkCscreenOverride.Name = "chkCscreenOverride";
			this.chkCscreenOverride.Size = new System.Drawing.Size(149, 17);
			this.chkCscreenOverride.TabIndex = 44;
			this.chkCscreenOverride.Text = "Override SSO Parameters";
			this.chkCscreenOverride.UseVisualStyleBackColor = true;
			this.chkCscreenOverride.CheckedChanged += new System.EventHandler(this.chkCscreenOverride_CheckedChanged);
			// 
			// btnSetCscreenParameters
			// 
			this.btnSetCscreenParameters.Location = new System.Drawing.Point(365, 154);
			this.btnSetCscreenParameters.Name = "btnSetCscreenParameters";
			this.btnSetCscreenParameters.Size = new System.Drawing.Size(107, 21);
			this.btnSetCscreenParameters.TabIndex = 43;
			this.btnSetCscreenParameters.Text = "Set Parameters";
			this.btnSetCscreenParameters.UseVisualStyleBackColor = true;
			this.btnSetCscreenParameters.Click += new System.EventHandler(this.btnSetCscreenParameters_Click);
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(8, 111);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(65, 13);
			this.label19.TabIndex = 39;
			this.label19.Text = "Server URL:";
			this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtCSPassword
			// 
			this.txtCSPassword.Location = new System.Drawing.Point(89, 77);
			this.txtCSPassword.Name = "txtCSPassword";
			this.txtCSPassword.PasswordChar = '*';
			this.txtCSPassword.Size = new System.Drawing.Size(119, 21);
			this.txtCSPassword.TabIndex = 38;
			// 
			// txtCSUsername
			// 
			this.txtCSUsername.Location = new System.Drawing.Point(89, 48);
			this.txtCSUsername.Name = "txtCSUsername";
			this.txtCSUsername.Size = new System.Drawing.Size(119, 21);
			this.txtCSUsername.TabIndex = 37;
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(17, 81);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(57, 13);
			this.label20.TabIndex = 36;
			this.label20.Text = "Password:";
			this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(15, 52);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(59, 13);
			this.label21.TabIndex = 35;
			this.label21.Text = "Username:";
			this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tpIPAConnection
			// 
			this.tpIPAConnection.BackColor = System.Drawing.SystemColors.Control;
			this.tpIPAConnection.Controls.Add(this.txtIPAServerURL);
			this.tpIPAConnection.Controls.Add(this.chkIPAOverride);
			this.tpIPAConnection.Controls.Add(this.btnSetIPAParameters);
			this.tpIPAConnection.Controls.Add(this.label23);
			this.tpIPAConnection.Controls.Add(this.txtIPAPassword);
			this.tpIPAConnection.Controls.Add(this.txtIPAUsername);
			this.tpIPAConnection.Controls.Add(this.label24);
			this.tpIPAConnection.Controls.Add(this.label25);
			this.tpIPAConnection.Location = new System.Drawing.Point(4, 22);
			this.tpIPAConnection.Name = "tpIPAConnection";
			this.tpIPAConnection.Padding = new System.Windows.Forms.Padding(3);
			this.tpIPAConnection.Size = new System.Drawing.Size(491, 347);
			this.tpIPAConnection.TabIndex = 8;
			this.tpIPAConnection.Text = "IPA";
			// 
			// txtIPAServerURL
			// 
			this.txtIPAServerURL.Location = new System.Drawing.Point(91, 107);
			this.txtIPAServerURL.Name = "txtIPAServerURL";
			this.txtIPAServerURL.Size = new System.Drawing.Size(222, 21);
			this.txtIPAServerURL.TabIndex = 58;
			this.txtIPAServerURL.Text = "https://analytics.datavendor.example";
			// 
			// chkIPAOverride
			// 
			this.chkIPAOverride.AutoSize = true;
			this.chkIPAOverride.Location = new System.Drawing.Point(20, 15);
			this.chkIPAOverride.Name = "chkIPAOverride";
			this.chkIPAOverride.Size = new System.Drawing.Size(149, 17);
			this.chkIPAOverride.TabIndex = 55;
			this.chkIPAOverride.Text = "Override SSO Parameters";
			this.chkIPAOverride.UseVisualStyleBackColor = true;
			this.chkIPAOverride.CheckedChanged += new System.EventHandler(this.chkIPAOverride_CheckedChanged);
			// 
			// btnSetIPAParameters
			// 
			this.btnSetIPAParameters.Location = new System.Drawing.Point(367, 153);
			this.btnSetIPAParameters.Name = "btnSetIPAParameters";
			this.btnSetIPAParameters.Size = new System.Drawing.Size(107, 21);
			this.btnSetIPAParameters.TabIndex = 54;
			this.btnSetIPAParameters.Text = "Set Parameters";
			this.btnSetIPAParameters.UseVisualStyleBackColor = true;
			this.btnSetIPAParameters.Click += new System.EventHandler(this.btnSetIPAParameters_Click);
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(10, 110);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(65, 13);
			this.label23.TabIndex = 53;
			this.label23.Text = "Server URL:";
			this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtIPAPassword
			// 
			this.txtIPAPassword.Location = new System.Drawing.Point(91, 76);
			this.txtIPAPassword.Name = "txtIPAPassword";
			this.txtIPAPassword.PasswordChar = '*';
			this.txtIPAPassword.Size = new System.Drawing.Size(119, 21);
			this.txtIPAPassword.TabIndex = 52;
			// 
			// txtIPAUsername
			// 
			this.txtIPAUsername.Location = new System.Drawing.Point(91, 47);
			this.txtIPAUsername.Name = "txtIPAUsername";
			this.txtIPAUsername.Size = new System.Drawing.Size(119, 21);
			this.txtIPAUsername.TabIndex = 51;
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.label24.Location = new System.Drawing.Point(19, 80);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(57, 13);
			this.label24.TabIndex = 50;
			this.label24.Text = "Password:";
			this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label25
			// 
			this.label25.AutoSize = true;
			this.label25.Location = new System.Drawing.Point(17, 51);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(59, 13);
			this.label25.TabIndex = 49;
			this.label25.Text = "Username:";
			this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tpZEConnection
			// 
			this.tpZEConnection.BackColor = System.Drawing.SystemColors.Control;
			this.tpZEConnection.Controls.Add(this.chkUseZE);
			this.tpZEConnection.Controls.Add(this.btnSetZEParameters);
			this.tpZEConnection.Controls.Add(this.txtZEClientID);
			this.tpZEConnection.Controls.Add(this.label17);
			this.tpZEConnection.Controls.Add(this.txtZEAddress);
			this.tpZEConnection.Controls.Add(this.label14);
			this.tpZEConnection.Controls.Add(this.txtZEPassword);
			this.tpZEConnection.Controls.Add(this.txtZEUsername);
			this.tpZEConnection.Controls.Add(this.label15);
			this.tpZEConnection.Controls.Add(this.label16);
			this.tpZEConnection.Location = new System.Drawing.Point(4, 22);
			this.tpZEConnection.Name = "tpZEConnection";
			this.tpZEConnection.Padding = new System.Windows.Forms.Padding(3);
			this.tpZEConnection.Size = new System.Drawing.Size(491, 347);
			this.tpZEConnection.TabIndex = 4;
			this.tpZEConnection.Text = "ZE Connection";
			// 
			// chkUseZE
			// 
			this.chkUseZE.AutoSize = true;
			this.chkUseZE.Location = new System.Drawing.Point(28, 15);
			this.chkUseZE.Name = "chkUseZE";
			this.chkUseZE.Size = new System.Drawing.Size(116, 17);
			this.chkUseZE.TabIndex = 34;
			this.chkUseZE.Text = "Use ZE Connection";
			this.chkUseZE.UseVisualStyleBackColor = true;
			this.chkUseZE.CheckedChanged += new System.EventHandler(this.chkUseZE_CheckedChanged);
			// 
			// btnSetZEParameters
			// 
			this.btnSetZEParameters.Location = new System.Drawing.Point(375, 153);
			this.btnSetZEParameters.Name = "btnSetZEParameters";
			this.btnSetZEParameters.Size = new System.Drawing.Size(107, 21);
			this.btnSetZEParameters.TabIndex = 33;
			this.btnSetZEParameters.Text = "Set Parameters";
			this.btnSetZEParameters.UseVisualStyleBackColor = true;
			this.btnSetZEParameters.Click += new System.EventHandler(this.btnSetZEParameters_Click);
			// 
			// txtZEClientID
			// 
			this.txtZEClientID.Location = new System.Drawing.Point(99, 130);
			this.txtZEClientID.Name = "txtZEClientID";
			this.txtZEClientID.Size = new System.Drawing.Size(119, 21);
			this.txtZEClientID.TabIndex = 32;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(32, 134);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(52, 13);
			this.label17.TabIndex = 31;
			this.label17.Text = "Client ID:";
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtZEAddress
			// 
			this.txtZEAddress.Location = new System.Drawing.Point(99, 103);
			this.txtZEAddress.Name = "txtZEAddress";
			this.txtZEAddress.Size = new System.Drawing.Size(305, 21);
			this.txtZEAddress.TabIndex = 30;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(25, 107);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(63, 13);
			this.label14.TabIndex = 29;
			this.label14.Text = "Query URL:";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtZEPassword
			// 
			this.txtZEPassword.Location = new System.Drawing.Point(99, 76);
			this.txtZEPassword.Name = "txtZEPassword";
			this.txtZEPassword.PasswordChar = '*';
			this.txtZEPassword.Size = new System.Drawing.Size(119, 21);
			this.txtZEPassword.TabIndex = 28;
			// 
			// txtZEUsername
			// 
			this.txtZEUsername.Location = new System.Drawing.Point(99, 47);
			this.txtZEUsername.Name = "txtZEUsername";
			this.txtZEUsername.Size = new System.Drawing.Size(119, 21);
			this.txtZEUsername.TabIndex = 27;
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(27, 80);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(57, 13);
			this.label15.TabIndex = 26;
			this.label15.Text = "Password:";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(25, 51);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(59, 13);
			this.label16.TabIndex = 25;
			this.label16.Text = "Username:";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tpPublisherParameters
			// 
			this.tpPublisherParameters.BackColor = System.Drawing.SystemColors.Control;
			this.tpPublisherParameters.Controls.Add(this.btnClearProfiler);
			this.tpPublisherParameters.Controls.Add(this.btnShowProfiler);
			this.tpPublisherParameters.Controls.Add(this.chkSvcLogging);
			this.tpPublisherParameters.Controls.Add(this.cbConnLogLevel);
			this.tpPublisherParameters.Controls.Add(this.chkConnLogging);
			this.tpPublisherParameters.Controls.Add(this.btnGenerateException);
			this.tpPublisherParameters.Controls.Add(this.cbAddInLogLevel);
			this.tpPublisherParameters.Controls.Add(this.chkAddInLogging);
			this.tpPublisherParameters.Controls.Add(this.chkShowBalloonTooltips);
			this.tpPublisherParameters.Location = new System.Drawing.Point(4, 22);
			this.tpPublisherParameters.Name = "tpPublisherParameters";
			this.tpPublisherParameters.Padding = new System.Windows.Forms.Padding(3);
			this.tpPublisherParameters.Size = new System.Drawing.Size(491, 347);
			this.tpPublisherParameters.TabIndex = 1;
			this.tpPublisherParameters.Text = "Publisher";
			// 
			// btnClearProfiler
			// 
			this.btnClearProfiler.Location = new System.Drawing.Point(142, 186);
			this.btnClearProfiler.Name = "btnClearProfiler";
			this.btnClearProfiler.Size = new System.Drawing.Size(120, 25);
			this.btnClearProfiler.TabIndex = 11;
			this.btnClearProfiler.Text = "Clear Profiler";
			this.btnClearProfiler.UseVisualStyleBackColor = true;
			this.btnClearProfiler.Click += new System.EventHandler(this.btnClearProfiler_Click);
			// 
			// btnShowProfiler
			// 
			this.btnShowProfiler.Location = new System.Drawing.Point(22, 186);
			this.btnShowProfiler.Name = "btnShowProfiler";
			this.btnShowProfiler.Size = new System.Drawing.Size(120, 25);
			this.btnShowProfiler.TabIndex = 10;
			this.btnShowProfiler.Text = "Show Profiler";
			this.btnShowProfiler.UseVisualStyleBackColor = true;
			this.btnShowProfiler.Click += new System.EventHandler(this.btnShowProfiler_Click);
			// 
			// chkSvcLogging
			// 
			this.chkSvcLogging.AutoSize = true;
			this.chkSvcLogging.Location = new System.Drawing.Point(22, 97);
			this.chkSvcLogging.Name = "chkSvcLogging";
			this.chkSvcLogging.Size = new System.Drawing.Size(101, 17);
			this.chkSvcLogging.TabIndex = 9;
			this.chkSvcLogging.Text = "Service Logging";
			this.chkSvcLogging.UseVisualStyleBackColor = true;
			this.chkSvcLogging.CheckedChanged += new System.EventHandler(this.chkSvcLogging_CheckedChanged);
			// 
			// cbConnLogLevel
			// 
			this.cbConnLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbConnLogLevel.FormattingEnabled = true;
			this.cbConnLogLevel.Location = new System.Drawing.Point(142, 72);
			this.cbConnLogLevel.Name = "cbConnLogLevel";
			this.cbConnLogLevel.Size = new System.Drawing.Size(121, 21);
			this.cbConnLogLevel.TabIndex = 8;
			// 
			// chkConnLogging
			// 
			this.chkConnLogging.AutoSize = true;
			this.chkConnLogging.Location = new System.Drawing.Point(22, 74);
			this.chkConnLogging.Name = "chkConnLogging";
			this.chkConnLogging.Size = new System.Drawing.Size(120, 17);
			this.chkConnLogging.TabIndex = 7;
			this.chkConnLogging.Text = "Connection Logging";
			this.chkConnLogging.UseVisualStyleBackColor = true;
			// 
			// btnGenerateException
			// 
			this.btnGenerateException.Location = new System.Drawing.Point(22, 155);
			this.btnGenerateException.Name = "btnGenerateException";
			this.btnGenerateException.Size = new System.Drawing.Size(120, 25);
			this.btnGenerateException.TabIndex = 6;
			this.btnGenerateException.Text = "Generate Exception";
			this.btnGenerateException.UseVisualStyleBackColor = true;
			this.btnGenerateException.Visible = false;
			this.btnGenerateException.Click += new System.EventHandler(this.btnGenerateException_Click);
			// 
			// cbAddInLogLevel
			// 
			this.cbAddInLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAddInLogLevel.FormattingEnabled = true;
			this.cbAddInLogLevel.Location = new System.Drawing.Point(142, 45);
			this.cbAddInLogLevel.Name = "cbAddInLogLevel";
			this.cbAddInLogLevel.Size = new System.Drawing.Size(121, 21);
			this.cbAddInLogLevel.TabIndex = 5;
			this.cbAddInLogLevel.SelectedIndexChanged += new System.EventHandler(this.cbAddInLogLevel_SelectedIndexChanged);
			// 
			// chkAddInLogging
			// 
			this.chkAddInLogging.AutoSize = true;
			this.chkAddInLogging.Location = new System.Drawing.Point(22, 47);
			this.chkAddInLogging.Name = "chkAddInLogging";
			this.chkAddInLogging.Size = new System.Drawing.Size(99, 17);
			this.chkAddInLogging.TabIndex = 4;
			this.chkAddInLogging.Text = "Add-In Logging";
			this.chkAddInLogging.UseVisualStyleBackColor = true;
			this.chkAddInLogging.CheckedChanged += new System.EventHandler(this.chkAddInLogging_CheckedChanged);
			// 
			// chkShowBalloonTooltips
			// 
			this.chkShowBalloonTooltips.AutoSize = true;
			this.chkShowBalloonTooltips.Location = new System.Drawing.Point(22, 22);
			this.chkShowBalloonTooltips.Name = "chkShowBalloonTooltips";
			this.chkShowBalloonTooltips.Size = new System.Drawing.Size(225, 17);
			this.chkShowBalloonTooltips.TabIndex = 3;
			this.chkShowBalloonTooltips.Text = "Show Notification Text On Status Change";
			this.chkShowBalloonTooltips.UseVisualStyleBackColor = true;
			this.chkShowBalloonTooltips.CheckedChanged += new System.EventHandler(this.chkShowBalloonTooltips_CheckedChanged);
			// 
			// tpProxy
			// 
			this.tpProxy.BackColor = System.Drawing.SystemColors.Control;
			this.tpProxy.Controls.Add(this.chkProxyCheckConnection);
			this.tpProxy.Controls.Add(this.btnSetProxyParameters);
			this.tpProxy.Controls.Add(this.rbHTTPUseInternal);
			this.tpProxy.Controls.Add(this.grpHTTP);
			this.tpProxy.Location = new System.Drawing.Point(4, 22);
			this.tpProxy.Name = "tpProxy";
			this.tpProxy.Size = new System.Drawing.Size(491, 347);
			this.tpProxy.TabIndex = 5;
			this.tpProxy.Text = "Proxy";
			// 
			// chkProxyCheckConnection
			// 
			this.chkProxyCheckConnection.AutoSize = true;
			this.chkProxyCheckConnection.Checked = true;
			this.chkProxyCheckConnection.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkProxyCheckConnection.Location = new System.Drawing.Point(24, 269);
			this.chkProxyCheckConnection.Name = "chkProxyCheckConnection";
			this.chkProxyCheckConnection.Size = new System.Drawing.Size(112, 17);
			this.chkProxyCheckConnection.TabIndex = 35;
			this.chkProxyCheckConnection.Text = "Check Connection";
			this.chkProxyCheckConnection.UseVisualStyleBackColor = true;
			// 
			// btnSetProxyParameters
			// 
			this.btnSetProxyParameters.Location = new System.Drawing.Point(371, 266);
			this.btnSetProxyParameters.Name = "btnSetProxyParameters";
			this.btnSetProxyParameters.Size = new System.Drawing.Size(107, 21);
			this.btnSetProxyParameters.TabIndex = 34;
			this.btnSetProxyParameters.Text = "Set Parameters";
			this.btnSetProxyParameters.UseVisualStyleBackColor = true;
			this.btnSetProxyParameters.Click += new System.EventHandler(this.btnSetProxyParameters_Click);
			// 
			// rbHTTPUseInternal
			// 
			this.rbHTTPUseInternal.Enabled = false;
			this.rbHTTPUseInternal.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbHTTPUseInternal.Location = new System.Drawing.Point(142, 266);
			this.rbHTTPUseInternal.Name = "rbHTTPUseInternal";
			this.rbHTTPUseInternal.Size = new System.Drawing.Size(192, 24);
			this.rbHTTPUseInternal.TabIndex = 6;
			this.rbHTTPUseInternal.Text = "Internal, Through Socks Proxy";
			this.rbHTTPUseInternal.Visible = false;
			// 
			// grpHTTP
			// 
			this.grpHTTP.Controls.Add(this.groupBox2);
			this.grpHTTP.Controls.Add(this.txtHTTPPort);
			this.grpHTTP.Controls.Add(this.laHTTPPort);
			this.grpHTTP.Controls.Add(this.txtHTTPAddress);
			this.grpHTTP.Controls.Add(this.rbHTTPUseSpecific);
			this.grpHTTP.Controls.Add(this.rbHTTPBypassProxy);
			this.grpHTTP.Controls.Add(this.rbHTTPUseSystem);
			this.grpHTTP.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.grpHTTP.Location = new System.Drawing.Point(8, 3);
			this.grpHTTP.Name = "grpHTTP";
			this.grpHTTP.Size = new System.Drawing.Size(470, 257);
			this.grpHTTP.TabIndex = 1;
			this.grpHTTP.TabStop = false;
			this.grpHTTP.Text = "HTTP Proxy";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rbHTTPUseSpecificCredentials);
			this.groupBox2.Controls.Add(this.rbHTTPUseNetworkCredentials);
			this.groupBox2.Controls.Add(this.rbHTTPUseDefaultCredentials);
			this.groupBox2.Controls.Add(this.txtProxyDomain);
			this.groupBox2.Controls.Add(this.laHTTPProxyDomain);
			this.groupBox2.Controls.Add(this.txtProxyPassword);
			this.groupBox2.Controls.Add(this.laHTTPProxyPassword);
			this.groupBox2.Controls.Add(this.txtProxyUsername);
			this.groupBox2.Controls.Add(this.laHTTPProxyUsername);
			this.groupBox2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBox2.Location = new System.Drawing.Point(6, 102);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(458, 147);
			this.groupBox2.TabIndex = 13;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Proxy Credentials";
			// 
			// rbHTTPUseSpecificCredentials
			// 
			this.rbHTTPUseSpecificCredentials.AutoSize = true;
			this.rbHTTPUseSpecificCredentials.Location = new System.Drawing.Point(10, 67);
			this.rbHTTPUseSpecificCredentials.Name = "rbHTTPUseSpecificCredentials";
			this.rbHTTPUseSpecificCredentials.Size = new System.Drawing.Size(139, 17);
			this.rbHTTPUseSpecificCredentials.TabIndex = 21;
			this.rbHTTPUseSpecificCredentials.TabStop = true;
			this.rbHTTPUseSpecificCredentials.Text = "Use Specific Credentials";
			this.rbHTTPUseSpecificCredentials.UseVisualStyleBackColor = true;
			this.rbHTTPUseSpecificCredentials.CheckedChanged += new System.EventHandler(this.rbHTTPUseSpecificCredentials_CheckedChanged);
			// 
			// rbHTTPUseNetworkCredentials
			// 
			this.rbHTTPUseNetworkCredentials.AutoSize = true;
			this.rbHTTPUseNetworkCredentials.Location = new System.Drawing.Point(10, 44);
			this.rbHTTPUseNetworkCredentials.Name = "rbHTTPUseNetworkCredentials";
			this.rbHTTPUseNetworkCredentials.Size = new System.Drawing.Size(143, 17);
			this.rbHTTPUseNetworkCredentials.TabIndex = 20;
			this.rbHTTPUseNetworkCredentials.TabStop = true;
			this.rbHTTPUseNetworkCredentials.Text = "Use Network Credentials";
			this.rbHTTPUseNetworkCredentials.UseVisualStyleBackColor = true;
			// 
			// rbHTTPUseDefaultCredentials
			// 
			this.rbHTTPUseDefaultCredentials.AutoSize = true;
			this.rbHTTPUseDefaultCredentials.Location = new System.Drawing.Point(10, 21);
			this.rbHTTPUseDefaultCredentials.Name = "rbHTTPUseDefaultCredentials";
			this.rbHTTPUseDefaultCredentials.Size = new System.Drawing.Size(138, 17);
			this.rbHTTPUseDefaultCredentials.TabIndex = 19;
			this.rbHTTPUseDefaultCredentials.TabStop = true;
			this.rbHTTPUseDefaultCredentials.Text = "Use Default Credentials";
			this.rbHTTPUseDefaultCredentials.UseVisualStyleBackColor = true;
			// 
			// txtProxyDomain
			// 
			this.txtProxyDomain.Enabled = false;
			this.txtProxyDomain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtProxyDomain.Location = new System.Drawing.Point(90, 117);
			this.txtProxyDomain.Name = "txtProxyDomain";
			this.txtProxyDomain.Size = new System.Drawing.Size(140, 21);
			this.txtProxyDomain.TabIndex = 18;
			// 
			// laHTTPProxyDomain
			// 
			this.laHTTPProxyDomain.AutoSize = true;
			this.laHTTPProxyDomain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.laHTTPProxyDomain.Location = new System.Drawing.Point(38, 120);
			this.laHTTPProxyDomain.Name = "laHTTPProxyDomain";
			this.laHTTPProxyDomain.Size = new System.Drawing.Size(46, 13);
			this.laHTTPProxyDomain.TabIndex = 17;
			this.laHTTPProxyDomain.Text = "Domain:";
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Enabled = false;
			this.txtProxyPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtProxyPassword.Location = new System.Drawing.Point(301, 90);
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.PasswordChar = '*';
			this.txtProxyPassword.Size = new System.Drawing.Size(151, 21);
			this.txtProxyPassword.TabIndex = 16;
			// 
			// laHTTPProxyPassword
			// 
			this.laHTTPProxyPassword.AutoSize = true;
			this.laHTTPProxyPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.laHTTPProxyPassword.Location = new System.Drawing.Point(238, 94);
			this.laHTTPProxyPassword.Name = "laHTTPProxyPassword";
			this.laHTTPProxyPassword.Size = new System.Drawing.Size(57, 13);
			this.laHTTPProxyPassword.TabIndex = 15;
			this.laHTTPProxyPassword.Text = "Password:";
			// 
			// txtProxyUsername
			// 
			this.txtProxyUsername.Enabled = false;
			this.txtProxyUsername.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtProxyUsername.Location = new System.Drawing.Point(90, 90);
			this.txtProxyUsername.Name = "txtProxyUsername";
			this.txtProxyUsername.Size = new System.Drawing.Size(140, 21);
			this.txtProxyUsername.TabIndex = 14;
			// 
			// laHTTPProxyUsername
			// 
			this.laHTTPProxyUsername.AutoSize = true;
			this.laHTTPProxyUsername.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.laHTTPProxyUsername.Location = new System.Drawing.Point(25, 94);
			this.laHTTPProxyUsername.Name = "laHTTPProxyUsername";
			this.laHTTPProxyUsername.Size = new System.Drawing.Size(59, 13);
			this.laHTTPProxyUsername.TabIndex = 13;
			this.laHTTPProxyUsername.Text = "Username:";
			// 
			// txtHTTPPort
			// 
			this.txtHTTPPort.Enabled = false;
			this.txtHTTPPort.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtHTTPPort.Location = new System.Drawing.Point(320, 72);
			this.txtHTTPPort.Name = "txtHTTPPort";
			this.txtHTTPPort.Size = new System.Drawing.Size(56, 21);
			this.txtHTTPPort.TabIndex = 5;
			// 
			// laHTTPPort
			// 
			this.laHTTPPort.Enabled = false;
			this.laHTTPPort.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.laHTTPPort.Location = new System.Drawing.Point(280, 72);
			this.laHTTPPort.Name = "laHTTPPort";
			this.laHTTPPort.Size = new System.Drawing.Size(32, 21);
			this.laHTTPPort.TabIndex = 4;
			this.laHTTPPort.Text = "Port:";
			this.laHTTPPort.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtHTTPAddress
			// 
			this.txtHTTPAddress.Enabled = false;
			this.txtHTTPAddress.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtHTTPAddress.Location = new System.Drawing.Point(160, 72);
			this.txtHTTPAddress.Name = "txtHTTPAddress";
			this.txtHTTPAddress.Size = new System.Drawing.Size(112, 21);
			this.txtHTTPAddress.TabIndex = 3;
			// 
			// rbHTTPUseSpecific
			// 
			this.rbHTTPUseSpecific.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbHTTPUseSpecific.Location = new System.Drawing.Point(16, 72);
			this.rbHTTPUseSpecific.Name = "rbHTTPUseSpecific";
			this.rbHTTPUseSpecific.Size = new System.Drawing.Size(136, 24);
			this.rbHTTPUseSpecific.TabIndex = 2;
			this.rbHTTPUseSpecific.Text = "Use Proxy At Address:";
			this.rbHTTPUseSpecific.CheckedChanged += new System.EventHandler(this.rbHTTPUseSpecific_CheckedChanged);
			// 
			// rbHTTPBypassProxy
			// 
			this.rbHTTPBypassProxy.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbHTTPBypassProxy.Location = new System.Drawing.Point(16, 48);
			this.rbHTTPBypassProxy.Name = "rbHTTPBypassProxy";
			this.rbHTTPBypassProxy.Size = new System.Drawing.Size(336, 24);
			this.rbHTTPBypassProxy.TabIndex = 1;
			this.rbHTTPBypassProxy.Text = "No HTTP Proxy";
			// 
			// rbHTTPUseSystem
			// 
			this.rbHTTPUseSystem.Checked = true;
			this.rbHTTPUseSystem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbHTTPUseSystem.Location = new System.Drawing.Point(16, 24);
			this.rbHTTPUseSystem.Name = "rbHTTPUseSystem";
			this.rbHTTPUseSystem.Size = new System.Drawing.Size(336, 24);
			this.rbHTTPUseSystem.TabIndex = 0;
			this.rbHTTPUseSystem.TabStop = true;
			this.rbHTTPUseSystem.Text = "Use System Settings";
			// 
			// tpTest
			// 
			this.tpTest.Location = new System.Drawing.Point(4, 22);
			this.tpTest.Name = "tpTest";
			this.tpTest.Size = new System.Drawing.Size(491, 347);
			this.tpTest.TabIndex = 3;
			this.tpTest.Text = "Test";
			this.tpTest.UseVisualStyleBackColor = true;
			// 
			// tpQA
			// 
			this.tpQA.BackColor = System.Drawing.SystemColors.Control;
			this.tpQA.Controls.Add(this.chkQAUseProto);
			this.tpQA.Location = new System.Drawing.Point(4, 22);
			this.tpQA.Name = "tpQA";
			this.tpQA.Padding = new System.Windows.Forms.Padding(3);
			this.tpQA.Size = new System.Drawing.Size(491, 347);
			this.tpQA.TabIndex = 6;
			this.tpQA.Text = "QA";
			// 
			// chkQAUseProto
			// 
			this.chkQAUseProto.AutoSize = true;
			this.chkQAUseProto.Location = new System.Drawing.Point(21, 18);
			this.chkQAUseProto.Name = "chkQAUseProto";
			this.chkQAUseProto.Size = new System.Drawing.Size(104, 17);
			this.chkQAUseProto.TabIndex = 30;
			this.chkQAUseProto.Text = "Use QA Protocol";
			this.chkQAUseProto.UseVisualStyleBackColor = true;
			this.chkQAUseProto.CheckedChanged += new System.EventHandler(this.chkQAUseProto_CheckedChanged);
			// 
			// tpOptionCalculator
			// 
			this.tpOptionCalculator.BackColor = System.Drawing.SystemColors.Control;
			this.tpOptionCalculator.Controls.Add(this.groupBoxOutput);
			this.tpOptionCalculator.Controls.Add(this.groupBoxInput);
			this.tpOptionCalculator.Location = new System.Drawing.Point(4, 22);
			this.tpOptionCalculator.Name = "tpOptionCalculator";
			this.tpOptionCalculator.Padding = new System.Windows.Forms.Padding(3);
			this.tpOptionCalculator.Size = new System.Drawing.Size(491, 347);
			this.tpOptionCalculator.TabIndex = 9;
			this.tpOptionCalculator.Text = "Option Calculator";
			// 
			// groupBoxOutput
			// 
			this.groupBoxOutput.Controls.Add(this.tbRho);
			this.groupBoxOutput.Controls.Add(this.tbVega);
			this.groupBoxOutput.Controls.Add(this.tbTheta);
			this.groupBoxOutput.Controls.Add(this.tbGamma);
			this.groupBoxOutput.Controls.Add(this.tbDelta);
			this.groupBoxOutput.Controls.Add(this.label35);
			this.groupBoxOutput.Controls.Add(this.label34);
			this.groupBoxOutput.Controls.Add(this.label33);
			this.groupBoxOutput.Controls.Add(this.label32);
			this.groupBoxOutput.Controls.Add(this.label31);
			this.groupBoxOutput.Controls.Add(this.nudVolatility);
			this.groupBoxOutput.Controls.Add(this.rbVolatility);
			this.groupBoxOutput.Controls.Add(this.rbPremium);
			this.groupBoxOutput.Controls.Add(this.nudPremium);
			this.groupBoxOutput.Location = new System.Drawing.Point(265, 3);
			this.groupBoxOutput.Name = "groupBoxOutput";
			this.groupBoxOutput.Size = new System.Drawing.Size(225, 301);
			this.groupBoxOutput.TabIndex = 14;
			this.groupBoxOutput.TabStop = false;
			// 
			// tbRho
			// 
			this.tbRho.Location = new System.Drawing.Point(147, 190);
			this.tbRho.Name = "tbRho";
			this.tbRho.ReadOnly = true;
			this.tbRho.Size = new System.Drawing.Size(71, 21);
			this.tbRho.TabIndex = 14;
			// 
			// tbVega
			// 
			this.tbVega.Location = new System.Drawing.Point(147, 163);
			this.tbVega.Name = "tbVega";
			this.tbVega.ReadOnly = true;
			this.tbVega.Size = new System.Drawing.Size(71, 21);
			this.tbVega.TabIndex = 13;
			// 
			// tbTheta
			// 
			this.tbTheta.Location = new System.Drawing.Point(147, 135);
			this.tbTheta.Name = "tbTheta";
			this.tbTheta.ReadOnly = true;
			this.tbTheta.Size = new System.Drawing.Size(71, 21);
			this.tbTheta.TabIndex = 12;
			// 
			// tbGamma
			// 
			this.tbGamma.Location = new System.Drawing.Point(147, 108);
			this.tbGamma.Name = "tbGamma";
			this.tbGamma.ReadOnly = true;
			this.tbGamma.Size = new System.Drawing.Size(71, 21);
			this.tbGamma.TabIndex = 11;
			// 
			// tbDelta
			// 
			this.tbDelta.Location = new System.Drawing.Point(147, 81);
			this.tbDelta.Name = "tbDelta";
			this.tbDelta.ReadOnly = true;
			this.tbDelta.Size = new System.Drawing.Size(71, 21);
			this.tbDelta.TabIndex = 10;
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(84, 190);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(30, 13);
			this.label35.TabIndex = 9;
			this.label35.Text = "Rho:";
			// 
			// label34
			// 
			this.label34.AutoSize = true;
			this.label34.Location = new System.Drawing.Point(84, 163);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(35, 13);
			this.label34.TabIndex = 8;
			this.label34.Text = "Vega:";
			// 
			// label33
			// 
			this.label33.AutoSize = true;
			this.label33.Location = new System.Drawing.Point(84, 135);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(39, 13);
			this.label33.TabIndex = 7;
			this.label33.Text = "Theta:";
			// 
			// label32
			// 
			this.label32.AutoSize = true;
			this.label32.Location = new System.Drawing.Point(84, 108);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(46, 13);
			this.label32.TabIndex = 6;
			this.label32.Text = "Gamma:";
			// 
			// label31
			// 
			this.label31.AutoSize = true;
			this.label31.Location = new System.Drawing.Point(84, 81);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(36, 13);
			this.label31.TabIndex = 5;
			this.label31.Text = "Delta:";
			// 
			// nudVolatility
			// 
			this.nudVolatility.DecimalPlaces = 4;
			this.nudVolatility.Increment = new decimal(new int[] {
            1,
            0,
            0,
            262144});
			this.nudVolatility.Location = new System.Drawing.Point(147, 37);
			this.nudVolatility.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.nudVolatility.Name = "nudVolatility";
			this.nudVolatility.Size = new System.Drawing.Size(73, 21);
			this.nudVolatility.TabIndex = 4;
			this.nudVolatility.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// rbVolatility
			// 
			this.rbVolatility.AutoSize = true;
			this.rbVolatility.Location = new System.Drawing.Point(17, 37);
			this.rbVolatility.Name = "rbVolatility";
			this.rbVolatility.Size = new System.Drawing.Size(91, 17);
			this.rbVolatility.TabIndex = 3;
			this.rbVolatility.TabStop = true;
			this.rbVolatility.Text = "Volatility (%):";
			this.rbVolatility.UseVisualStyleBackColor = true;
			this.rbVolatility.CheckedChanged += new System.EventHandler(this.rbPremium_CheckedChanged);
			// 
			// rbPremium
			// 
			this.rbPremium.AutoSize = true;
			this.rbPremium.Location = new System.Drawing.Point(17, 10);
			this.rbPremium.Name = "rbPremium";
			this.rbPremium.Size = new System.Drawing.Size(69, 17);
			this.rbPremium.TabIndex = 2;
			this.rbPremium.TabStop = true;
			this.rbPremium.Text = "Premium:";
			this.rbPremium.UseVisualStyleBackColor = true;
			this.rbPremium.CheckedChanged += new System.EventHandler(this.rbPremium_CheckedChanged);
			// 
			// nudPremium
			// 
			this.nudPremium.DecimalPlaces = 4;
			this.nudPremium.Increment = new decimal(new int[] {
            1,
            0,
            0,
            262144});
			this.nudPremium.Location = new System.Drawing.Point(147, 10);
			this.nudPremium.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.nudPremium.Name = "nudPremium";
			this.nudPremium.Size = new System.Drawing.Size(73, 21);
			this.nudPremium.TabIndex = 1;
			this.nudPremium.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// groupBoxInput
			// 
			this.groupBoxInput.Controls.Add(this.dtpDivDate);
			this.groupBoxInput.Controls.Add(this.lblDivDate);
			this.groupBoxInput.Controls.Add(this.nudDivCycle);
			this.groupBoxInput.Controls.Add(this.lblDivCycle);
			this.groupBoxInput.Controls.Add(this.nudDividendRate);
			this.groupBoxInput.Controls.Add(this.labelDividend);
			this.groupBoxInput.Controls.Add(this.cbAssetType);
			this.groupBoxInput.Controls.Add(this.nudInterestRate);
			this.groupBoxInput.Controls.Add(this.nupDaysPerYear);
			this.groupBoxInput.Controls.Add(this.nudDaysToExpiration);
			this.groupBoxInput.Controls.Add(this.nudStrikePrice);
			this.groupBoxInput.Controls.Add(this.nudUnderlierPrice);
			this.groupBoxInput.Controls.Add(this.label30);
			this.groupBoxInput.Controls.Add(this.label29);
			this.groupBoxInput.Controls.Add(this.label28);
			this.groupBoxInput.Controls.Add(this.label27);
			this.groupBoxInput.Controls.Add(this.label26);
			this.groupBoxInput.Controls.Add(this.rbPut);
			this.groupBoxInput.Controls.Add(this.rbCall);
			this.groupBoxInput.Controls.Add(this.label22);
			this.groupBoxInput.Location = new System.Drawing.Point(3, 3);
			this.groupBoxInput.Name = "groupBoxInput";
			this.groupBoxInput.Size = new System.Drawing.Size(256, 301);
			this.groupBoxInput.TabIndex = 13;
			this.groupBoxInput.TabStop = false;
			// 
			// dtpDivDate
			// 
			this.dtpDivDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpDivDate.Location = new System.Drawing.Point(129, 262);
			this.dtpDivDate.Name = "dtpDivDate";
			this.dtpDivDate.Size = new System.Drawing.Size(119, 21);
			this.dtpDivDate.TabIndex = 19;
			this.dtpDivDate.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// lblDivDate
			// 
			this.lblDivDate.AutoSize = true;
			this.lblDivDate.Location = new System.Drawing.Point(9, 262);
			this.lblDivDate.Name = "lblDivDate";
			this.lblDivDate.Size = new System.Drawing.Size(78, 13);
			this.lblDivDate.TabIndex = 18;
			this.lblDivDate.Text = "Dividend Date:";
			// 
			// nudDivCycle
			// 
			this.nudDivCycle.Location = new System.Drawing.Point(128, 234);
			this.nudDivCycle.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.nudDivCycle.Name = "nudDivCycle";
			this.nudDivCycle.Size = new System.Drawing.Size(120, 21);
			this.nudDivCycle.TabIndex = 17;
			this.nudDivCycle.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// lblDivCycle
			// 
			this.lblDivCycle.AutoSize = true;
			this.lblDivCycle.Location = new System.Drawing.Point(9, 234);
			this.lblDivCycle.Name = "lblDivCycle";
			this.lblDivCycle.Size = new System.Drawing.Size(81, 13);
			this.lblDivCycle.TabIndex = 16;
			this.lblDivCycle.Text = "Dividend Cycle:";
			// 
			// nudDividendRate
			// 
			this.nudDividendRate.DecimalPlaces = 3;
			this.nudDividendRate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.nudDividendRate.Location = new System.Drawing.Point(129, 206);
			this.nudDividendRate.Name = "nudDividendRate";
			this.nudDividendRate.Size = new System.Drawing.Size(120, 21);
			this.nudDividendRate.TabIndex = 15;
			this.nudDividendRate.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// labelDividend
			// 
			this.labelDividend.AutoSize = true;
			this.labelDividend.Location = new System.Drawing.Point(9, 206);
			this.labelDividend.Name = "labelDividend";
			this.labelDividend.Size = new System.Drawing.Size(97, 13);
			this.labelDividend.TabIndex = 14;
			this.labelDividend.Text = "Dividend Rate(%):";
			// 
			// cbAssetType
			// 
			this.cbAssetType.FormattingEnabled = true;
			this.cbAssetType.Location = new System.Drawing.Point(128, 16);
			this.cbAssetType.Name = "cbAssetType";
			this.cbAssetType.Size = new System.Drawing.Size(121, 21);
			this.cbAssetType.TabIndex = 13;
			this.cbAssetType.SelectedIndexChanged += new System.EventHandler(this.cbAssetType_SelectedIndexChanged);
			// 
			// nudInterestRate
			// 
			this.nudInterestRate.DecimalPlaces = 3;
			this.nudInterestRate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.nudInterestRate.Location = new System.Drawing.Point(129, 178);
			this.nudInterestRate.Name = "nudInterestRate";
			this.nudInterestRate.Size = new System.Drawing.Size(120, 21);
			this.nudInterestRate.TabIndex = 12;
			this.nudInterestRate.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// nupDaysPerYear
			// 
			this.nupDaysPerYear.Location = new System.Drawing.Point(129, 150);
			this.nupDaysPerYear.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
			this.nupDaysPerYear.Name = "nupDaysPerYear";
			this.nupDaysPerYear.Size = new System.Drawing.Size(120, 21);
			this.nupDaysPerYear.TabIndex = 11;
			this.nupDaysPerYear.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// nudDaysToExpiration
			// 
			this.nudDaysToExpiration.Location = new System.Drawing.Point(129, 122);
			this.nudDaysToExpiration.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
			this.nudDaysToExpiration.Name = "nudDaysToExpiration";
			this.nudDaysToExpiration.Size = new System.Drawing.Size(120, 21);
			this.nudDaysToExpiration.TabIndex = 10;
			this.nudDaysToExpiration.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// nudStrikePrice
			// 
			this.nudStrikePrice.DecimalPlaces = 2;
			this.nudStrikePrice.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.nudStrikePrice.Location = new System.Drawing.Point(129, 94);
			this.nudStrikePrice.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.nudStrikePrice.Name = "nudStrikePrice";
			this.nudStrikePrice.Size = new System.Drawing.Size(120, 21);
			this.nudStrikePrice.TabIndex = 9;
			this.nudStrikePrice.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// nudUnderlierPrice
			// 
			this.nudUnderlierPrice.DecimalPlaces = 2;
			this.nudUnderlierPrice.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.nudUnderlierPrice.Location = new System.Drawing.Point(129, 66);
			this.nudUnderlierPrice.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.nudUnderlierPrice.Name = "nudUnderlierPrice";
			this.nudUnderlierPrice.Size = new System.Drawing.Size(120, 21);
			this.nudUnderlierPrice.TabIndex = 8;
			this.nudUnderlierPrice.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
			// 
			// label30
			// 
			this.label30.AutoSize = true;
			this.label30.Location = new System.Drawing.Point(9, 178);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(95, 13);
			this.label30.TabIndex = 7;
			this.label30.Text = "Interest Rate(%):";
			// 
			// label29
			// 
			this.label29.AutoSize = true;
			this.label29.Location = new System.Drawing.Point(9, 150);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(79, 13);
			this.label29.TabIndex = 6;
			this.label29.Text = "Days per Year:";
			// 
			// label28
			// 
			this.label28.AutoSize = true;
			this.label28.Location = new System.Drawing.Point(9, 122);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(99, 13);
			this.label28.TabIndex = 5;
			this.label28.Text = "Days to Expiration:";
			// 
			// label27
			// 
			this.label27.AutoSize = true;
			this.label27.Location = new System.Drawing.Point(9, 94);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(64, 13);
			this.label27.TabIndex = 4;
			this.label27.Text = "Strike Price:";
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(9, 66);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(80, 13);
			this.label26.TabIndex = 3;
			this.label26.Text = "Underlier Price:";
			// 
			// rbPut
			// 
			this.rbPut.AutoSize = true;
			this.rbPut.Location = new System.Drawing.Point(55, 38);
			this.rbPut.Name = "rbPut";
			this.rbPut.Size = new System.Drawing.Size(41, 17);
			this.rbPut.TabIndex = 2;
			this.rbPut.TabStop = true;
			this.rbPut.Text = "Put";
			this.rbPut.UseVisualStyleBackColor = true;
			this.rbPut.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// rbCall
			// 
			this.rbCall.AutoSize = true;
			this.rbCall.Location = new System.Drawing.Point(12, 38);
			this.rbCall.Name = "rbCall";
			this.rbCall.Size = new System.Drawing.Size(42, 17);
			this.rbCall.TabIndex = 1;
			this.rbCall.TabStop = true;
			this.rbCall.Text = "Call";
			this.rbCall.UseVisualStyleBackColor = true;
			this.rbCall.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(9, 16);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(94, 13);
			this.label22.TabIndex = 0;
			this.label22.Text = "Underlying Market";
			// 
			// myStatusStrip
			// 
			this.myStatusStrip.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.myStatusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.myStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.myStatusLabel});
			this.myStatusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.myStatusStrip.Location = new System.Drawing.Point(0, 368);
			this.myStatusStrip.Name = "myStatusStrip";
			this.myStatusStrip.Size = new System.Drawing.Size(499, 5);
			this.myStatusStrip.SizingGrip = false;
			this.myStatusStrip.TabIndex = 1;
			// 
			// myStatusLabel
			// 
			this.myStatusLabel.Name = "myStatusLabel";
			this.myStatusLabel.Size = new System.Drawing.Size(0, 0);
			this.myStatusLabel.Spring = true;
			this.myStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FPMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(499, 373);
			this.Controls.Add(this.myStatusStrip);
			this.Controls.Add(this.myTabs);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FPMainForm";
			this.Text = "CX Publisher";
			this.Load += new System.EventHandler(this.FPMainForm_Load);
			this.myTabs.ResumeLayout(false);
			this.tpStatus.ResumeLayout(false);
			this.tpStatus.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.grpSymbols.ResumeLayout(false);
			this.grpSymbols.PerformLayout();
			this.tpQBSupport.ResumeLayout(false);
			this.tpQBSupport.PerformLayout();
			this.tpConnection.ResumeLayout(false);
			this.tpConnection.PerformLayout();
			this.tpBlackScholes.ResumeLayout(false);
			this.tpBlackScholes.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.udBSDividendRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udBSInterestRate)).EndInit();
			this.tpCscreen.ResumeLayout(false);
			this.tpCscreen.PerformLayout();
			this.tpIPAConnection.ResumeLayout(false);
			this.tpIPAConnection.PerformLayout();
			this.tpZEConnection.ResumeLayout(false);
			this.tpZEConnection.PerformLayout();
			this.tpPublisherParameters.ResumeLayout(false);
			this.tpPublisherParameters.PerformLayout();
			this.tpProxy.ResumeLayout(false);
			this.tpProxy.PerformLayout();
			this.grpHTTP.ResumeLayout(false);
			this.grpHTTP.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tpQA.ResumeLayout(false);
			this.tpQA.PerformLayout();
			this.tpOptionCalculator.ResumeLayout(false);
			this.groupBoxOutput.ResumeLayout(false);
			this.groupBoxOutput.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudVolatility)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPremium)).EndInit();
			this.groupBoxInput.ResumeLayout(false);
			this.groupBoxInput.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudDivCycle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDividendRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudInterestRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupDaysPerYear)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDaysToExpiration)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudStrikePrice)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudUnderlierPrice)).EndInit();
			this.myStatusStrip.ResumeLayout(false);
			this.myStatusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
