/*
 * Shows a fixed-size About dialog with author, product and version values and an OK button that
 * closes it. The constructor builds the controls first and only then fills the value labels,
 * replacing their "..." placeholders. A separate helper can read a version from a key=value
 * arguments file under the common application data folder, and returns an empty string on any
 * failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static CU.Core.Branding;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;

namespace UI.Help
{
   [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Reviewed")]
   [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed")]
   public class AboutForm : Form
   {
      #region fields

      /// <summary>
      /// Used both as the author label text and as the folder name under common application data
      /// where ReadProductVersion looks for its settings files.
      /// </summary>
      private const string BrandingCompanyName = "Northwind Analytics";

      #endregion

      #region Construction

      public AboutForm()
      {
         InitializeComponent();
         // Must follow InitializeComponent, which creates the labels that Init writes to.
         Init();
      }

      #endregion

      #region Methods

      private void Init()
      {
         labelAuthorValue.Text = BrandingCompanyName;
         labelProductValue.Text = "Northwind Analytics Excel Add-In";
         // The version comes from the statically imported Branding Product, not from
         // ReadProductVersion.
         labelVersionValue.Text = Product.Version.Full;
      }

      private void buttonOK_Click(object sender, EventArgs e)
      {
         Close();
      }

      /// <summary>
      /// Returns the Version value from a settings file as a normalized version string. It returns
      /// an empty string if no file exists, the file cannot be parsed, or the value is not a
      /// version.
      /// </summary>
      private string ReadProductVersion()
      {
         try
         {
            string fileToRead = "";
            string userArgs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), BrandingCompanyName,
                                           "Settings", Environment.UserName + "_arguments.txt");
            string args = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), BrandingCompanyName,
                                       "Settings", "arguments.txt");

            // A per-user file named after the current Windows user name wins over the shared
            // arguments.txt; if neither exists the method returns early.
            if (File.Exists(userArgs))
            {
               fileToRead = userArgs;
            }
            else if (File.Exists(args))
            {
               fileToRead = args;
            }

            if (fileToRead == "")
            {
               return "";
            }

            // Each line is split on '=' and keyed by its first part. A line without '=' or a
            // repeated key throws, and the catch returns an empty string. Text after a second '='
            // is dropped, so "Version=1.2=x" yields "1.2".
            Dictionary<string, string> argumentsFromFile = File.ReadAllLines(fileToRead).Select(l => l.Split('=')).ToDictionary(a => a[0], a => a[1]);

            Version parsedVersion;
            // A missing Version key throws KeyNotFoundException, which is also caught below;
            // "1.2.3" parses and comes back as "1.2.3".
            bool keyExists = Version.TryParse(argumentsFromFile["Version"], out parsedVersion);
            if (keyExists)
            {
               return parsedVersion.ToString();
            }
            else
            {
               return "";
            }
         }
         catch (Exception)
         {
            return "";
         }
      }

      #endregion

      #region component designer

      /// <summary>
      /// Releases the designer container only on explicit disposal, then lets the base Form release
      /// its own resources.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Lays out three caption/value rows at y 26, 61 and 96, with captions at x 39 and values at
      /// x 118. The OK button is the AcceptButton, so Enter also closes the dialog through
      /// buttonOK_Click.
      /// </summary>
      private void InitializeComponent()
      {
         this.labelAuthor = new System.Windows.Forms.Label();
         this.labelAuthorValue = new System.Windows.Forms.Label();
         this.labelProduct = new System.Windows.Forms.Label();
         this.labelProductValue = new System.Windows.Forms.Label();
         this.labelVersion = new System.Windows.Forms.Label();
         this.labelVersionValue = new System.Windows.Forms.Label();
         this.buttonOK = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelAuthor
         // 
         this.labelAuthor.AutoSize = true;
         this.labelAuthor.Location = new System.Drawing.Point(39, 26);
         this.labelAuthor.Name = "labelAuthor";
         this.labelAuthor.Size = new System.Drawing.Size(56, 18);
         this.labelAuthor.TabIndex = 0;
         this.labelAuthor.Text = "Author:";
         // 
         // labelAuthorValue
         // 
         this.labelAuthorValue.AutoSize = true;
         this.labelAuthorValue.Location = new System.Drawing.Point(118, 26);
         this.labelAuthorValue.Name = "labelAuthorValue";
         this.labelAuthorValue.Size = new System.Drawing.Size(23, 18);
         this.labelAuthorValue.TabIndex = 1;
         this.labelAuthorValue.Text = "...";
         // 
         // labelProduct
         // 
         this.labelProduct.AutoSize = true;
         this.labelProduct.Location = new System.Drawing.Point(39, 61);
         this.labelProduct.Name = "labelProduct";
         this.labelProduct.Size = new System.Drawing.Size(62, 18);
         this.labelProduct.TabIndex = 2;
         this.labelProduct.Text = "Product:";
         // 
         // labelProductValue
         // 
         this.labelProductValue.AutoSize = true;
         this.labelProductValue.Location = new System.Drawing.Point(118, 61);
         this.labelProductValue.Name = "labelProductValue";
         this.labelProductValue.Size = new System.Drawing.Size(23, 18);
         this.labelProductValue.TabIndex = 3;
         this.labelProductValue.Text = "...";
         // 
         // labelVersion
         // 
         this.labelVersion.AutoSize = true;
         this.labelVersion.Location = new System.Drawing.Point(39, 96);
         this.labelVersion.Name = "labelVersion";
         this.labelVersion.Size = new System.Drawing.Size(60, 18);
         this.labelVersion.TabIndex = 4;
         this.labelVersion.Text = "Version:";
         // 
         // labelVersionValue
         // 
         this.labelVersionValue.AutoSize = true;
         this.labelVersionValue.Location = new System.Drawing.Point(118, 96);
         this.labelVersionValue.Name = "labelVersionValue";
         this.labelVersionValue.Size = new System.Drawing.Size(23, 18);
         this.labelVersionValue.TabIndex = 5;
         this.labelVersionValue.Text = "...";
         // 
         // buttonOK
         // 
         this.buttonOK.Location = new System.Drawing.Point(159, 142);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 6;
         this.buttonOK.Text = "OK";
         this.buttonOK.UseVisualStyleBackColor = true;
         this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
         // 
         // AboutForm
         // 
         this.AcceptButton = this.buttonOK;
         this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(399, 191);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.labelVersionValue);
         this.Controls.Add(this.labelVersion);
         this.Controls.Add(this.labelProductValue);
         this.Controls.Add(this.labelProduct);
         this.Controls.Add(this.labelAuthorValue);
         this.Controls.Add(this.labelAuthor);
         this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
         this.Name = "AboutForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "About";
         this.ResumeLayout(false);
         this.PerformLayout();
      }
      #endregion

      #region member fields

      /// <summary>
      /// Requered by component designer
      /// </summary>
      private IContainer components;

      /// <summary>
      /// Label Author
      /// </summary>
      private Label labelAuthor;

      /// <summary>
      /// Label Author Value
      /// </summary>
      private Label labelAuthorValue;

      /// <summary>
      /// Label Product
      /// </summary>
      private Label labelProduct;

      /// <summary>
      /// Label Product Value
      /// </summary>
      private Label labelProductValue;

      /// <summary>
      /// Label Version
      /// </summary>
      private Label labelVersion;

      /// <summary>
      /// Label Version Value
      /// </summary>
      private Label labelVersionValue;

      /// <summary>
      /// Button OK
      /// </summary>
      private Button buttonOK;

      #endregion
   }
}
