/*
 * Collects error text from failed symbol creation in a read-only, monospaced text box and counts
 * the entries added. A caller resets it with ClearExceptions (the constructor does this as well),
 * adds each failure through AddException or AddExpressionException, can check ExceptionCount to
 * decide whether there is anything to show, and then displays the form. Both the OK button and
 * Escape close it with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Avalanche.Application.Charts
{
	/// <summary>
	/// Summary description for SymbolCreationErrorDialog.
	/// </summary>
	public class SymbolCreationErrorDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TextBox txtErrors;

		private System.ComponentModel.Container components = null;

		public SymbolCreationErrorDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Starts with an empty text box and a zero count, the same state ClearExceptions
			// restores when the dialog is reused.
			ClearExceptions();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				GC.SuppressFinalize(this);
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDesc = new System.Windows.Forms.Label();
			this.txtErrors = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDesc
			// 
			this.lblDesc.Location = new System.Drawing.Point(8, 8);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(272, 23);
			this.lblDesc.TabIndex = 0;
			this.lblDesc.Text = "Following error(s) occured during symbol creation:";
			// 
			// txtErrors
			// 
			this.txtErrors.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtErrors.Location = new System.Drawing.Point(8, 32);
			this.txtErrors.Multiline = true;
			this.txtErrors.Name = "txtErrors";
			this.txtErrors.ReadOnly = true;
			this.txtErrors.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtErrors.Size = new System.Drawing.Size(272, 184);
			this.txtErrors.TabIndex = 1;
			this.txtErrors.TabStop = false;
			this.txtErrors.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Location = new System.Drawing.Point(107, 224);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// SymbolCreationErrorDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(290, 256);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtErrors);
			this.Controls.Add(this.lblDesc);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SymbolCreationErrorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Error";
			this.ResumeLayout(false);

		}
		#endregion

		#region MyExceptions

		public void			ClearExceptions()
		{
			txtErrors.Text = "";
			myExceptionCount = 0;
		}

		public void			AddExpressionException(DalleZo.Avalanche.Expressions.ExpressionException ex, string expression)
		{
			txtErrors.Text += "Error:  " + ex.Message + "\r\n";
			txtErrors.Text += "Symbol: " + expression + "\r\n";
			// The eight spaces match the width of the "Symbol: " prefix, so the caret lands under
			// the expression character at ex.InputPosition.Column. With Column 3 it sits under the
			// fourth character.
			txtErrors.Text += "        " + new string(' ', ex.InputPosition.Column) + "^\r\n";
			txtErrors.Text += "\r\n";
			// Moves the caret back to the start of the text after each append.
			txtErrors.Select(0, 0);
			IncrementExceptionCount();
		}

		public void			AddException(Exception ex)
		{
			txtErrors.Text += "Error:  " + ex.Message + "\r\n";
			txtErrors.Text += "\r\n";
			txtErrors.Select(0, 0);
			IncrementExceptionCount();
		}

		void				IncrementExceptionCount()	
		{
			myExceptionCount++;	
		}


		/// <summary>
		/// Counter that should be incremented for each exception added using AddException or AddExpressionException
		/// </summary>
		public int			ExceptionCount
		{
			get { return myExceptionCount; }
		}

		int myExceptionCount;

		#endregion
	}
}
