namespace DalleZo.Avalanche
{
    partial class TestRunnerControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cbAssemblies;
        private System.Windows.Forms.Button btnClearSelection;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.CheckBox cbFilter;
        private System.Windows.Forms.ColumnHeader colErrorMessage;
        private System.Windows.Forms.TextBox tbFilter;
        private System.Windows.Forms.ComboBox cbSelection;
        private System.Windows.Forms.ColumnHeader colSuccess;
        private System.Windows.Forms.ListView gridTests;
        private System.Windows.Forms.ColumnHeader colAssembly;
        private System.Windows.Forms.ColumnHeader colClass;
        private System.Windows.Forms.ColumnHeader colMethod;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnSkip;

        private void InitializeComponent()
        {
            this.cbAssemblies = new System.Windows.Forms.ComboBox();
            this.btnClearSelection = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.cbFilter = new System.Windows.Forms.CheckBox();
            this.colErrorMessage = new System.Windows.Forms.ColumnHeader();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.cbSelection = new System.Windows.Forms.ComboBox();
            this.colSuccess = new System.Windows.Forms.ColumnHeader();
            this.gridTests = new System.Windows.Forms.ListView();
            this.colAssembly = new System.Windows.Forms.ColumnHeader();
            this.colClass = new System.Windows.Forms.ColumnHeader();
            this.colMethod = new System.Windows.Forms.ColumnHeader();
            this.btnRun = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbAssemblies
            // 
            this.cbAssemblies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAssemblies.DropDownWidth = 276;
            this.cbAssemblies.FormattingEnabled = true;
            this.cbAssemblies.Location = new System.Drawing.Point(489, 7);
            this.cbAssemblies.Name = "cbAssemblies";
            this.cbAssemblies.Size = new System.Drawing.Size(163, 21);
            this.cbAssemblies.TabIndex = 18;
            this.cbAssemblies.SelectedIndexChanged += new System.EventHandler(this.cbAssemblies_SelectedIndexChanged);
            // 
            // btnClearSelection
            // 
            this.btnClearSelection.Location = new System.Drawing.Point(749, 6);
            this.btnClearSelection.Name = "btnClearSelection";
            this.btnClearSelection.Size = new System.Drawing.Size(75, 23);
            this.btnClearSelection.TabIndex = 17;
            this.btnClearSelection.Text = "Clear All";
            this.btnClearSelection.UseVisualStyleBackColor = true;
            this.btnClearSelection.Click += new System.EventHandler(this.btnClearSelection_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Location = new System.Drawing.Point(668, 6);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelectAll.TabIndex = 16;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // cbFilter
            // 
            this.cbFilter.AutoSize = true;
            this.cbFilter.Location = new System.Drawing.Point(202, 9);
            this.cbFilter.Name = "cbFilter";
            this.cbFilter.Size = new System.Drawing.Size(51, 17);
            this.cbFilter.TabIndex = 15;
            this.cbFilter.Text = "Filter:";
            this.cbFilter.UseVisualStyleBackColor = true;
            this.cbFilter.CheckedChanged += new System.EventHandler(this.cbFilter_CheckedChanged);
            // 
            // colErrorMessage
            // 
            this.colErrorMessage.Text = "Error Message";
            this.colErrorMessage.Width = 480;
            // 
            // tbFilter
            // 
            this.tbFilter.Location = new System.Drawing.Point(262, 7);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size(221, 20);
            this.tbFilter.TabIndex = 14;
            this.tbFilter.TextChanged += new System.EventHandler(this.tbFilter_TextChanged);
            this.tbFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbFilter_KeyDown);
            // 
            // cbSelection
            // 
            this.cbSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSelection.FormattingEnabled = true;
            this.cbSelection.Items.AddRange(new object[] {
            "All",
            "Failed",
            "Selected"});
            this.cbSelection.Location = new System.Drawing.Point(87, 6);
            this.cbSelection.Name = "cbSelection";
            this.cbSelection.Size = new System.Drawing.Size(109, 21);
            this.cbSelection.TabIndex = 12;
            // 
            // colSuccess
            // 
            this.colSuccess.Text = "Success";
            this.colSuccess.Width = 65;
            // 
            // gridTests
            // 
            this.gridTests.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridTests.CheckBoxes = true;
            this.gridTests.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colAssembly,
            this.colClass,
            this.colMethod,
            this.colSuccess,
            this.colErrorMessage});
            this.gridTests.FullRowSelect = true;
            this.gridTests.GridLines = true;
            this.gridTests.Location = new System.Drawing.Point(6, 32);
            this.gridTests.Name = "gridTests";
            this.gridTests.Size = new System.Drawing.Size(1152, 447);
            this.gridTests.TabIndex = 13;
            this.gridTests.UseCompatibleStateImageBehavior = false;
            this.gridTests.View = System.Windows.Forms.View.Details;
            // 
            // colAssembly
            // 
            this.colAssembly.Text = "Assembly";
            this.colAssembly.Width = 80;
            // 
            // colClass
            // 
            this.colClass.Text = "Class";
            this.colClass.Width = 75;
            // 
            // colMethod
            // 
            this.colMethod.Text = "Method";
            this.colMethod.Width = 200;
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(6, 4);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(75, 23);
            this.btnRun.TabIndex = 11;
            this.btnRun.Text = "&Run";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStop.Location = new System.Drawing.Point(1083, 7);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 19;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(830, 6);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 20;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Location = new System.Drawing.Point(1002, 7);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(75, 23);
            this.btnSkip.TabIndex = 21;
            this.btnSkip.Text = "Skip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // TestRunnerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.cbAssemblies);
            this.Controls.Add(this.btnClearSelection);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.cbFilter);
            this.Controls.Add(this.tbFilter);
            this.Controls.Add(this.cbSelection);
            this.Controls.Add(this.gridTests);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.btnStop);
            this.Name = "TestRunnerControl";
            this.Size = new System.Drawing.Size(1163, 482);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
