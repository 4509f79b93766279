/*
 * A fixed dialog with no control box that shows a single label until an operation signals
 * completion. OperationCompleted has the EventHandler signature, so it can be subscribed straight
 * to a completion event; it records that event's arguments and closes the form, and callers read
 * them back from ClosingArgs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DalleZo.Utility;

namespace DalleZo.Utility
{
	/// <summary>
	/// Message box that closes itself when the operation completes.
	/// </summary>
	public class AutoCloseMessageBox : System.Windows.Forms.Form
	{
		public AutoCloseMessageBox()
		{
			InitializeComponent();
		}

		public string MessageText
		{
			get { return laMessage.Text; }
			set 
			{ 
				laMessage.Text = value; 
				// Sizes the client area to the label plus an equal margin on each side; with the
				// designer location (23, 24), a 63 by 13 label gives a 109 by 61 client area.
				ClientSize = new Size(laMessage.Width + 2 * laMessage.Left, laMessage.Height + 2 * laMessage.Top);
			}
		}

		EventArgs myClosingArgs;

		public EventArgs ClosingArgs
		{
			get{ return myClosingArgs; }
		}

		public void OperationCompleted(Object sender, EventArgs e)
		{
			// The arguments are stored before Close so that code running while the form closes can
			// already read them.
			myClosingArgs = e;
			Close();
		}


		#region Disposing

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.laMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// laMessage
			// 
			this.laMessage.AutoSize = true;
			this.laMessage.Location = new System.Drawing.Point(23, 24);
			this.laMessage.Name = "laMessage";
			this.laMessage.Size = new System.Drawing.Size(63, 13);
			this.laMessage.TabIndex = 0;
			this.laMessage.Text = "Information";
			this.laMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AutoCloseMessageBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(226, 86);
			this.ControlBox = false;
			this.Controls.Add(this.laMessage);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SSLOperationBox";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Processing";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label laMessage;
	
		#endregion
	
		#endregion		

	}
}
