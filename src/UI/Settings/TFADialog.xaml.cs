/*
 * Modal WPF prompt for a username, password and two-factor code, which callers can prefill and
 * read back through the properties after OK closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UI.Common.Controls;
using System.Windows.Interop;

namespace UI.Settings
{
    public partial class TFADialog : Window
    {
        public TFADialog()
        {
            InitializeComponent();
            
            // Gives the code box keyboard focus first, so the user can type the code at once.
            FocusManager.SetFocusedElement(gGrid, tbFPTFACode);
            
            this.btnOk.OkClick += BtnOK_Click;
        }

        private void BtnOK_Click()
        {
            // When the window was opened with ShowDialog, this closes it and ShowDialog returns
            // true.
            this.DialogResult = true;
        }
        
        public string Username
        {
            get => this.tbFPUsername.Text;
            set => this.tbFPUsername.Text = value;
        }

        public string Password
        {
            get => this.tbFPPassword.Password;
            set => this.tbFPPassword.Password = value;
        }
        public string TFACode
        {
            get => this.tbFPTFACode.Text;
            set => this.tbFPTFACode.Text = value;
        }
    }
}
