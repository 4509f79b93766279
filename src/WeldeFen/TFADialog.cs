using System.Windows.Forms;

namespace WeldeFen
{
    /// <summary>
    /// Asks for the two-factor code of an SSO sign-in, with the username and password it goes
    /// with, which the user may correct.
    /// </summary>
    public class TFADialog : Form
    {
        private readonly TextBox txtUsername = new TextBox();
        private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox txtTFACode = new TextBox();

        public TFADialog()
        {
            Text = "Two-Factor Authentication";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(330, 140);

            addRow("Username:", txtUsername, 12);
            addRow("Password:", txtPassword, 42);
            addRow("Code:", txtTFACode, 72);

            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(162, 104) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(243, 104) };
            Controls.AddRange(new Control[] { btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Shown += (s, e) => txtTFACode.Focus();
        }

        public string Username { get { return txtUsername.Text.Trim(); } set { txtUsername.Text = value; } }
        public string Password { get { return txtPassword.Text; } set { txtPassword.Text = value; } }
        public string TFACode { get { return txtTFACode.Text.Trim(); } set { txtTFACode.Text = value; } }

        private void addRow(string caption, TextBox box, int top)
        {
            Controls.Add(new Label { Text = caption, Location = new System.Drawing.Point(12, top + 3), AutoSize = true });
            box.Location = new System.Drawing.Point(90, top);
            box.Width = 228;
            Controls.Add(box);
        }
    }
}
