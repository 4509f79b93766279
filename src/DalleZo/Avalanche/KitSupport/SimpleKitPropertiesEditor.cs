/*
 * Username and password editor over a SimpleKitParameters object. The text boxes are seeded from
 * the parameters, username edits raise ContentsChanged, and validity requires only a non-empty
 * username. ApplyChanges writes both fields back into the same object, so it needs the constructor
 * that takes parameters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtility;
using DalleZo.Utility;


namespace DalleZo.Avalanche.KitSupport
{
	public class SimpleKitPropertiesEditor : System.Windows.Forms.UserControl, ControlContentsChanged
	{
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox UsernameTextBox;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.TextBox PasswordTextBox;

		public SimpleKitPropertiesEditor()
		{
			InitializeComponent();
		}
		
		public SimpleKitPropertiesEditor(SimpleKitParameters par)
		{
			Param.NotNull(par);
			InitializeComponent();
			
			UsernameTextBox.Text = par.Username;
			PasswordTextBox.Text = par.Password;
			
			myParameters = par;
		}
		
		// ----------------------------------------------------
		
		private void  InitializeComponent()
		{
			this.label3 = new System.Windows.Forms.Label();
			this.UsernameTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.PasswordTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();

			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.label3.Location = new System.Drawing.Point(8, 12);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "User Name";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			this.UsernameTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.UsernameTextBox.Location = new System.Drawing.Point(8, 32);
			this.UsernameTextBox.Name = "UsernameTextBox";
			this.UsernameTextBox.Size = new System.Drawing.Size(160, 21);
			this.UsernameTextBox.TabIndex = 5;
			this.UsernameTextBox.Text = "<username>";
			this.UsernameTextBox.TextChanged += new System.EventHandler(OnValueChanged);

			this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.label4.Location = new System.Drawing.Point(8, 60);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 20);
			this.label4.TabIndex = 6;
			this.label4.Text = "Password";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			this.PasswordTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.PasswordTextBox.Location = new System.Drawing.Point(8, 80);
			this.PasswordTextBox.Name = "PasswordTextBox";
			this.PasswordTextBox.PasswordChar = '*';
			this.PasswordTextBox.Size = new System.Drawing.Size(160, 21);
			this.PasswordTextBox.TabIndex = 7;
			this.PasswordTextBox.Text = "<password>";

			this.Controls.Add(this.PasswordTextBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.UsernameTextBox);
			this.Controls.Add(this.label3);
			this.BackColor = System.Drawing.Color.White;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "SimpleKitPropertiesEditor";
			this.Size = new System.Drawing.Size(176, 104);
			this.ResumeLayout(false);
		}

		public event VoidFunction ContentsChanged;

		public bool   IsContentValid()
		{
			// The seeded or placeholder text counts as valid; only an empty username fails.
			return UsernameTextBox.Text.Length > 0;
		}
		
		/// <summary>
		/// Wired only to the username box, because password edits cannot change validity.
		/// </summary>
		private void OnValueChanged(object sender, EventArgs args)
		{
			if (ContentsChanged != null)
			{
				ContentsChanged();
			}
		}
		
		public void  ApplyChanges()
		{				
			myParameters.Username = UsernameTextBox.Text;
			myParameters.Password = PasswordTextBox.Text;
		}
		
		// --------------------------------------
		
		private SimpleKitParameters  myParameters;
	}
}
