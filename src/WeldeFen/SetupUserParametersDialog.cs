using System;
using System.Windows.Forms;
using CommonUtility;

namespace WeldeFen
{
    /// <summary>
    /// The /invokesetupdialog start: asks for the server URL, username and password. Test signs in
    /// with them; ParamsTested is true when the values shown passed that test.
    /// </summary>
    public class SetupUserParametersDialog : Form
    {
        private readonly TextBox txtServerURL = new TextBox();
        private readonly TextBox txtUsername = new TextBox();
        private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly Label laTestResult = new Label { AutoSize = true };
        private bool myParamsTested;

        public SetupUserParametersDialog()
        {
            Text = "CX Publisher Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(360, 170);

            addRow("Server URL:", txtServerURL, 12);
            addRow("Username:", txtUsername, 42);
            addRow("Password:", txtPassword, 72);
            laTestResult.Location = new System.Drawing.Point(12, 104);
            Controls.Add(laTestResult);

            var btnTest = new Button { Text = "Test", Location = new System.Drawing.Point(12, 132) };
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(192, 132) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(273, 132) };
            btnTest.Click += btnTest_Click;
            Controls.AddRange(new Control[] { btnTest, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            // Editing a value after a test means the values shown are no longer the tested ones.
            txtServerURL.TextChanged += (s, e) => myParamsTested = false;
            txtUsername.TextChanged += (s, e) => myParamsTested = false;
            txtPassword.TextChanged += (s, e) => myParamsTested = false;
        }

        public string ServerURL { get { return txtServerURL.Text.Trim(); } set { txtServerURL.Text = value; } }
        public string Username { get { return txtUsername.Text.Trim(); } set { txtUsername.Text = value; } }
        public string Password { get { return txtPassword.Text; } set { txtPassword.Text = value; } }
        public bool ParamsTested { get { return myParamsTested; } }

        private void addRow(string caption, TextBox box, int top)
        {
            Controls.Add(new Label { Text = caption, Location = new System.Drawing.Point(12, top + 3), AutoSize = true });
            box.Location = new System.Drawing.Point(96, top);
            box.Width = 252;
            Controls.Add(box);
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            var handler = new ZephyrLoginHandler();
            bool ok = handler.Connect(ServerURL, Username, Password.Trim(), false, (ProxySettings)null)
                && handler.LoginParameters != null
                && handler.LoginParameters.ContainsKey("success")
                && handler.LoginParameters["success"].ToLower() == "true";
            Cursor = Cursors.Default;
            myParamsTested = ok;
            laTestResult.Text = ok ? "Connection parameters are valid." : "Invalid connection parameters.";
        }
    }
}
