using System;
using System.Drawing;
using System.Windows.Forms;

namespace CrashReporting
{
    /// <summary>
    /// Shows the text of a crash or problem report, read-only, so the user can see what is sent.
    /// </summary>
    public class CrashReportPreviewDialog : Form
    {
        private readonly TextBox myText;

        public CrashReportPreviewDialog()
        {
            Text = "Report details";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(640, 480);
            myText = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Both,
                WordWrap = false,
                Dock = DockStyle.Fill,
                Font = new Font(FontFamily.GenericMonospace, 8.25f),
            };
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(myText);
            Controls.Add(close);
            AcceptButton = close;
            CancelButton = close;
        }

        public string ReportText
        {
            get { return myText.Text; }
            set { myText.Text = value; }
        }
    }

    /// <summary>
    /// Base of the report dialogs: a message, a Details button that opens the preview, and the
    /// buttons a subclass adds.
    /// </summary>
    public class ReportDialogBase : Form
    {
        protected readonly FlowLayoutPanel Buttons;

        public ReportDialogBase(string title, string message)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(440, 130);
            Buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            var label = new Label { Text = message, Dock = DockStyle.Fill, Padding = new Padding(10) };
            var details = new Button { Text = "Details...", AutoSize = true };
            details.Click += (s, e) => { if (PreviewDialog != null) PreviewDialog.ShowDialog(this); };
            Buttons.Controls.Add(details);
            Controls.Add(label);
            Controls.Add(Buttons);
        }

        public CrashReportPreviewDialog PreviewDialog { get; set; }

        protected Button AddButton(string text, DialogResult result)
        {
            var button = new Button { Text = text, DialogResult = result, AutoSize = true };
            Buttons.Controls.Add(button);
            return button;
        }
    }

    /// <summary>
    /// Asks after a crash whether to go on (OK) or to quit the application (Abort).
    /// </summary>
    public class CrashReportDialog : ReportDialogBase
    {
        public CrashReportDialog()
            : base("Application error", "An unexpected error occurred. You can go on working, or quit the application.")
        {
            AddButton("Quit", DialogResult.Abort);
            AcceptButton = AddButton("Continue", DialogResult.OK);
        }
    }

    /// <summary>
    /// Offers the details of a problem report the user asked for.
    /// </summary>
    public class ProblemReportDialog : ReportDialogBase
    {
        public ProblemReportDialog()
            : base("Problem report", "A problem report has been prepared.")
        {
            AcceptButton = AddButton("Close", DialogResult.OK);
        }
    }

    /// <summary>
    /// Shown while a report is being prepared.
    /// </summary>
    public class CrashReportProgressDialog : Form
    {
        public CrashReportProgressDialog()
        {
            Text = "Preparing report";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ClientSize = new Size(320, 70);
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom });
            Controls.Add(new Label { Text = "Collecting information, please wait...", Dock = DockStyle.Fill, Padding = new Padding(10) });
        }
    }
}
