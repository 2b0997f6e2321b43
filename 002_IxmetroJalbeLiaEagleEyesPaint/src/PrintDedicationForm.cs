/*
 * Asks for a multi-line dedication, starting from the one the MainForm holds. Canceled stays true
 * unless OK is pressed, and Dedication keeps the old text in that case. Callers read both
 * properties after the dialog closes, not its DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmetro.JalbeLia.EagleEyesPaint
{
	/// <summary>
	/// Asks for the dedication that is printed below the drawing
	/// </summary>
	public class PrintDedicationForm : System.Windows.Forms.Form
	{
        #region Private Variables

		private System.Windows.Forms.Label dedication_label;
		private System.Windows.Forms.TextBox dedication_text;
		private System.Windows.Forms.Button ok_button;
		private System.Windows.Forms.Button cancel_button;
        /// <summary>
        /// Starts true, so closing by Cancel, Escape or the title bar counts as a cancel; only the
        /// OK handler clears it.
        /// </summary>
        private bool _canceled = true;
        private string _dedication;

        #endregion Private Variables

        #region Public Properties

        /// <summary>
        /// True unless the dialog was closed with OK
        /// </summary>
        public bool Canceled
        {
            get { return _canceled; }
        }

        /// <summary>
        /// The dedication typed in the dialog
        /// </summary>
        public string Dedication
        {
            get { return _dedication; }
        }

        #endregion Public Properties

        /// <summary>
        /// Constructor, pre-fills the text with the MainForm's current dedication
        /// </summary>
		public PrintDedicationForm(MainForm mainform)
		{
			InitializeComponent();
            _dedication = mainform.Dedication;
            dedication_text.Text = _dedication;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.dedication_label = new System.Windows.Forms.Label();
			this.dedication_text = new System.Windows.Forms.TextBox();
			this.ok_button = new System.Windows.Forms.Button();
			this.cancel_button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// dedication_label
			// 
			this.dedication_label.Location = new System.Drawing.Point(8, 8);
			this.dedication_label.Size = new System.Drawing.Size(376, 16);
			this.dedication_label.Text = "Dedication to print below the drawing:";
			// 
			// dedication_text
			// 
			this.dedication_text.AcceptsReturn = true;
			this.dedication_text.Location = new System.Drawing.Point(8, 28);
			this.dedication_text.Multiline = true;
			this.dedication_text.Name = "dedication_text";
			this.dedication_text.Size = new System.Drawing.Size(376, 120);
			this.dedication_text.TabIndex = 0;
			// 
			// ok_button
			// 
			this.ok_button.Location = new System.Drawing.Point(224, 156);
			this.ok_button.Name = "ok_button";
			this.ok_button.TabIndex = 1;
			this.ok_button.Text = "OK";
			this.ok_button.Click += new System.EventHandler(this.ok_button_Click);
			// 
			// cancel_button
			// 
			this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel_button.Location = new System.Drawing.Point(309, 156);
			this.cancel_button.Name = "cancel_button";
			this.cancel_button.TabIndex = 2;
			this.cancel_button.Text = "Cancel";
			// 
			// PrintDedicationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel_button;
			this.ClientSize = new System.Drawing.Size(392, 188);
			this.Controls.Add(this.dedication_label);
			this.Controls.Add(this.dedication_text);
			this.Controls.Add(this.ok_button);
			this.Controls.Add(this.cancel_button);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PrintDedicationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Print Dedication";
			this.ResumeLayout(false);

		}
		#endregion

		private void ok_button_Click(object sender, System.EventArgs e)
		{
            // The text is copied only here, so edits made before a cancel are dropped.
            _dedication = dedication_text.Text;
            _canceled = false;
            this.Close();
		}
	}
}
