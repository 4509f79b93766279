/*
 * Collects a URL, a name and a port for a custom endpoint in a fixed-size modal form built
 * entirely in code. The OK handler keeps the form open while either text box is blank. Once
 * ShowDialog returns OK, the caller reads the trimmed text and the port through the public
 * properties.
 */
using DradaVo.ConnectionDiagnostics.Models;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DradaVo.Diagnostics
{
    /// <summary>
    /// Minimal input dialog for adding a custom endpoint to Test Connections.
    /// </summary>
    internal class AddCustomEndpointDialog : Form
    {
        /// <summary>
        /// The text is trimmed here, so callers never see surrounding spaces; blank input is
        /// stopped by the OK handler.
        /// </summary>
        public string EndpointUrl => txb_Url.Text.Trim();
        public string EndpointName => txb_Name.Text.Trim();
        /// <summary>
        /// NumericUpDown holds a decimal limited to 1–65535 with 443 preselected, so the cast to
        /// int always fits.
        /// </summary>
        public int Port => (int)nud_Port.Value;

        private TextBox txb_Url;
        private TextBox txb_Name;
        private NumericUpDown nud_Port;
        private Button btn_OK;
        private Button btn_Cancel;
        private Label lbl_Url;
        private Label lbl_Name;
        private Label lbl_Port;

        public AddCustomEndpointDialog()
        {
            InitDialog();
        }

        private void InitDialog()
        {
            this.Text            = "Add Custom Endpoint";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox     = false;
            this.MinimizeBox     = false;
            this.StartPosition   = FormStartPosition.CenterParent;
            this.ClientSize      = new System.Drawing.Size(480, 180);

            lbl_Url = new Label { Text = "Endpoint URL:", Location = new System.Drawing.Point(12, 18), AutoSize = true };
            txb_Url = new TextBox { Location = new System.Drawing.Point(140, 15), Size = new System.Drawing.Size(320, 24) };

            lbl_Name = new Label { Text = "Name:", Location = new System.Drawing.Point(12, 58), AutoSize = true };
            txb_Name = new TextBox { Location = new System.Drawing.Point(140, 55), Size = new System.Drawing.Size(200, 24) };

            lbl_Port = new Label { Text = "Port:", Location = new System.Drawing.Point(12, 98), AutoSize = true };
            nud_Port = new NumericUpDown { Location = new System.Drawing.Point(140, 95), Size = new System.Drawing.Size(100, 24), Minimum = 1, Maximum = 65535, Value = 443 };

            // Setting DialogResult on the button makes a click close the dialog with OK, unless
            // the Click handler resets it.
            btn_OK     = new Button { Text = "OK",     DialogResult = DialogResult.OK,     Location = new System.Drawing.Point(300, 138), Size = new System.Drawing.Size(80, 30) };
            btn_Cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(390, 138), Size = new System.Drawing.Size(80, 30) };

            btn_OK.Click += (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(txb_Url.Text))
                {
                    MessageBox.Show("Please enter an endpoint URL.", "Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // WinForms assigns the button's DialogResult to the form before Click handlers
                    // run, so resetting it to None here keeps the dialog open.
                    this.DialogResult = DialogResult.None;
                    return;
                }
                // The name is checked only after the URL passes, so each click shows at most one
                // warning.
                if (string.IsNullOrWhiteSpace(txb_Name.Text))
                {
                    MessageBox.Show("Please enter a name.", "Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.DialogResult = DialogResult.None;
                    return;
                }
            };

            // Enter clicks OK, so validation runs for keyboard submits too. Esc closes the dialog
            // with Cancel and skips validation.
            this.AcceptButton = btn_OK;
            this.CancelButton = btn_Cancel;

            this.Controls.AddRange(new Control[] { lbl_Url, txb_Url, lbl_Name, txb_Name, lbl_Port, nud_Port, btn_OK, btn_Cancel });
        }
    }
}
