/*
 * Small fixed dialog that shows the icon it is given, the program name and the executing
 * assembly's version. Its single OK button is both accept and cancel button, so Enter and Escape
 * both close it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Ixmetro.JalbeLia.EagleEyesPaint
{
	/// <summary>
	/// Shows the program's icon, name and version
	/// </summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox icon_box;
		private System.Windows.Forms.Label name_label;
		private System.Windows.Forms.Button ok_button;

		public AboutBox(Icon icon)
		{
			InitializeComponent();
            this.Icon = icon;
            icon_box.Image = icon.ToBitmap();
            name_label.Text = "EaglePaint\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.icon_box = new System.Windows.Forms.PictureBox();
			this.name_label = new System.Windows.Forms.Label();
			this.ok_button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// icon_box
			// 
			this.icon_box.Location = new System.Drawing.Point(16, 16);
			this.icon_box.Name = "icon_box";
			this.icon_box.Size = new System.Drawing.Size(32, 32);
			// 
			// name_label
			// 
			this.name_label.Location = new System.Drawing.Point(64, 16);
			this.name_label.Name = "name_label";
			this.name_label.Size = new System.Drawing.Size(200, 40);
			// 
			// ok_button
			// 
			this.ok_button.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok_button.Location = new System.Drawing.Point(189, 64);
			this.ok_button.Name = "ok_button";
			this.ok_button.TabIndex = 0;
			this.ok_button.Text = "OK";
			// 
			// AboutBox
			// 
			this.AcceptButton = this.ok_button;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ok_button;
			this.ClientSize = new System.Drawing.Size(280, 96);
			this.Controls.Add(this.icon_box);
			this.Controls.Add(this.name_label);
			this.Controls.Add(this.ok_button);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About EaglePaint";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
