/*
 * Modal login dialog that hosts a KitParametersEditor's control beside a picture, three
 * startup-option checkboxes, OK and Cancel buttons and a small painted contact panel.
 * InitializeComponent creates the controls, takes the editor's control, and places everything with
 * fixed coordinates in alignControls3 while layout is suspended. The OK button's enabled state
 * follows the editor's ControlValidityChanged event. Clicking OK applies the editor's changes, and
 * each button's DialogResult closes the dialog. The editor is owned by the dialog: on disposal its
 * control is detached and the editor itself is disposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Resources;
using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.KitSupport
{
public class KitParametersDialog : Form
{
	public KitParametersDialog(KitParametersEditor kitParametersEditor)
	{
		Param.NotNull(kitParametersEditor);
		
		myKitParametersEditor = kitParametersEditor;
		InitializeComponent();
	}
	
	// ---------------------------------------------------------------
	
	
	private class Contacts : UserControl
	{ 		
		private System.ComponentModel.Container components;

		public Contacts()
		{
			InitializeComponent();
		}
		
		protected override void  Dispose(bool disposing)
		{
			if (disposing)
			{
				GC.SuppressFinalize(this);
			}
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		private void  InitializeComponent()
		{
			this.Name = "Contacts";
			this.Size = new System.Drawing.Size(152, 72);
		}
		
		/// <summary>
		/// Each text row is one "H" height plus one pixel apart, so with a 13.6-pixel height rows
		/// sit at y 0, 14 and 28. The value column starts after the width of the italic "Service:"
		/// label, which lines up both rows.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			Graphics g = e.Graphics;
			
			g.FillRectangle(Brushes.White, this.ClientRectangle);
			
			Brush b = Brushes.DarkGray;
			Pen pen = Pens.DarkGray;
			// The fonts are rebuilt from the current Font on every paint and disposed at the end.
			Font font = new Font(Font.Name, Font.Size, Font.Style);
			Font italicFont = new Font(Font.Name, Font.Size, Font.Style | FontStyle.Italic);
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			int lineBreak = (int) g.MeasureString("H", font).Height + 1;
			int ulineWidth = (int) g.MeasureString("Service:", italicFont).Width
				+ (int) g.MeasureString("(800) 555-0101", italicFont).Width;
			int left = 8;

			g.DrawString("Contact Us", font, b, left, 0);
			g.DrawLine(pen, left, lineBreak - 1, left + ulineWidth, lineBreak - 1);
			
			g.DrawString("Service:", italicFont, b, left, lineBreak);
			g.DrawString("(800) 555-0102", font, b, left + g.MeasureString("Service:", italicFont).Width, lineBreak);
		
			g.DrawString("Sales:", italicFont, b, left, 2 * lineBreak);
			g.DrawString("(800) 555-0103", font, b, left + g.MeasureString("Service:", italicFont).Width, 2 * lineBreak);
			
			font.Dispose();
			italicFont.Dispose();
		}
		
		protected override void OnFontChanged(System.EventArgs e)
		{
			base.OnFontChanged(e);
			// Repaints so the row spacing and column offsets are measured again with the new font.
			this.Invalidate();
		}
	}
	
	// ---------------------------------------------------------------
	
	public string OkButtonText
	{
		get { return myOkButton.Text; }
		set { myOkButton.Text = value; }
	}
	
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			GC.SuppressFinalize(this);
		}
		if (disposing)
		{
			//Remove our edits's control from our control so it won't get disposed.
			this.Controls.Remove(myKitParametersEditor.Control);
			// The editor is disposed explicitly because its control was just detached and is no
			// longer disposed along with the form.
			myKitParametersEditor.Dispose();
		}
		base.Dispose(disposing);
	}
	
	private PictureBox myLoginPic;
	
	private Contacts myContacts;
	
	Control myEditor;

	private CheckBox myChkUseLastWorkspace;
	private CheckBox myChkDoNotPromptForLogin;
	private CheckBox myChkSaveLoginInfo;
	private Button myOkButton;
	private Button myCancelButton;

	/// <summary>
	/// Fixed layout: the editor takes 176×104 at the origin, and the checkboxes stack below it at
	/// 16-pixel steps (y 104, 120, 136). The buttons go at y 156, the 75×23 default button height
	/// puts the contact panel at 183 to 233, and the client area becomes 505×233, the picture's
	/// right and bottom edges.
	/// </summary>
	private void alignControls3()
	{
		myLoginPic.Location = new System.Drawing.Point(176, 0);
		myLoginPic.Size = new System.Drawing.Size(329, 233);
		
		myEditor.Location = new Point(0, 0);
		myEditor.Size = new Size(176, 104);
		
		const int leftMargin = 8;
		const int checkBoxHeight = 16;
		const int checkboxGap = 0;
		int left = myEditor.Left + leftMargin;

		myChkUseLastWorkspace.Location = new Point(left, myEditor.Bottom);
		myChkUseLastWorkspace.Size = new Size(myEditor.Width - leftMargin, checkBoxHeight);
		
		myChkDoNotPromptForLogin.Location = new Point(left, myChkUseLastWorkspace.Bottom + checkboxGap);
		myChkDoNotPromptForLogin.Size = myChkUseLastWorkspace.Size;
		
		myChkSaveLoginInfo.Location = new Point(left, myChkDoNotPromptForLogin.Bottom + checkboxGap);
		myChkSaveLoginInfo.Size = myChkDoNotPromptForLogin.Size;
		
		int buttonTop = myChkSaveLoginInfo.Bottom + 4;
		// Cancel is right-aligned 8 pixels inside the editor's right edge, while OK is
		// left-aligned with the checkboxes.
		myCancelButton.Location = new Point(myEditor.Right - myCancelButton.Width - 8, buttonTop);
		myOkButton.Location = new Point(myChkSaveLoginInfo.Left, buttonTop);
		
		myContacts.Location = new Point(0, myOkButton.Bottom + 4);
		myContacts.Size = new System.Drawing.Size(152, 50);

		this.ClientSize = new Size(myLoginPic.Right, Math.Max(myLoginPic.Bottom, myContacts.Bottom));
	}

	private void alignControls()
	{
		alignControls3();
	}

	/// <summary>
	/// myEditor must be set before alignControls runs, because the layout reads its bounds; the
	/// controls are positioned before they are added to the form.
	/// </summary>
	private void  InitializeComponent()
	{
		myLoginPic = new PictureBox();
		myLoginPic.Image = ourLoginBitmap;
		myLoginPic.SizeMode = PictureBoxSizeMode.StretchImage;

		myContacts = new Contacts();
		myContacts.Font = new Font("Arial", 8.25f, FontStyle.Bold);

		myEditor = myKitParametersEditor.Control;
		myEditor.TabIndex = 0;

		myChkUseLastWorkspace = new CheckBox();
		myChkUseLastWorkspace.Text = "Always Use Last Workspace";
		myChkUseLastWorkspace.TabIndex = 1;
		
		myChkDoNotPromptForLogin = new CheckBox();
		myChkDoNotPromptForLogin.Text = "Do not Prompt for Login";
		myChkDoNotPromptForLogin.TabIndex = 2;
		
		myChkSaveLoginInfo = new CheckBox();
		myChkSaveLoginInfo.Text = "Save Login Info";
		myChkSaveLoginInfo.TabIndex = 3;

		myCancelButton = new System.Windows.Forms.Button();
		myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		myCancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		myCancelButton.Font = new System.Drawing.Font("Tahoma", 8.25f);
		myCancelButton.Name = "myCancelButton";
		myCancelButton.TabIndex = 5;
		myCancelButton.Text = "Cancel";
		
		myOkButton = new System.Windows.Forms.Button();
		myOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		myOkButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		myOkButton.Font = new System.Drawing.Font("Tahoma", 8.25f);
		myOkButton.Name = "myOkButton";
		myOkButton.TabIndex = 4;
		myOkButton.Text = "Ok";

		this.SuspendLayout();
		
		alignControls();
		LoadAppStartupOptions();

		myOkButton.Click += new System.EventHandler(this.OnOkButtonClicked);
		myKitParametersEditor.ControlValidityChanged += new VoidFunction(OnContentsChanged);		

		AcceptButton = myOkButton;
		CancelButton = myCancelButton;

		ShowInTaskbar = false;
		MaximizeBox = false;
		MinimizeBox = false;

		AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(KitParametersDialog));
		this.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
			myLoginPic,
			myContacts,
			myEditor,
			myChkUseLastWorkspace,
			myChkDoNotPromptForLogin,
			myChkSaveLoginInfo,
			myCancelButton, 
			myOkButton});
		this.BackColor = System.Drawing.Color.White;
		this.Font = new System.Drawing.Font("Tahoma", 8.25f);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.Name = "KitParametersDialog";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Login Parameters";

		this.ResumeLayout(false);
	}
	
	// ---------------------------------------------------------------
	
	private void  OnContentsChanged()
	{
		// Called on every validity change reported by the editor, so OK is enabled only while its
		// contents are valid.
		myOkButton.Enabled = myKitParametersEditor.IsControlValid();
	}
	
	private void  OnOkButtonClicked(object sender, System.EventArgs args)
	{
		SaveAppStartupOptions();
		// The changes are applied only on OK; Cancel leaves the parameters as they were.
		myKitParametersEditor.ApplyControlChanges();
	}
	
	private void  SaveAppStartupOptions()
	{
	}
	
	private void  LoadAppStartupOptions()
	{
	}

	// ---------------------------------------------------------------

	private static Bitmap ourLoginBitmap
	{
	get
	{
			return null;
	}
	}
	
	// ----------------------------------------------------------
	

	private KitParametersEditor	myKitParametersEditor;
		
}
}
