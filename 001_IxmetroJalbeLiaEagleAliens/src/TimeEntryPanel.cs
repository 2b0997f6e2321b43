using System;
using System.Drawing;
using System.Windows.Forms;


namespace Ixmetro.JalbeLia.EagleAliens
{
	/// <summary>
	/// This is the panel prompting the user for a time length to play the game. This has been added so testing
	/// can be easier and more controlled on the user's end.
	/// </summary>
	public class TimeEntryPanel : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.TextBox _time_text;
		private int _time;

		/// <summary>
		/// The time set by the user for the game. This is in seconds.
		/// </summary>
		/// <value>
		/// The time in seconds.
		/// </value>
		public int Time
		{
			get
			{
				return _time;
			}

			set
			{
				_time = value;
			}

		}

		/// <summary>
		/// Constructs the panel.
		/// </summary>
		public TimeEntryPanel()
		{
			//setup
			this.Dock = DockStyle.Fill;
			this.Size = new System.Drawing.Size(130,100);

			Label l = new Label();
			l.Text = "Enter time limit in seconds";
			l.Location = new Point(20,10);
			l.Size = new Size(160,20);
			this.Controls.Add(l);

			_time_text = new TextBox();
			_time_text.Text = "";
			_time_text.Size = new Size(100,20);
			_time_text.Location = new Point(30,40);
			this.Controls.Add(_time_text);

			Button ok = new Button();
			ok.Text = "OK";
			ok.Size = new Size(60,20);
			ok.Location = new Point(10,80);
			ok.Click += new EventHandler(ok_Click);
			this.Controls.Add(ok);

			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.Size = new Size(60,20);
			cancel.Location = new Point(80,80);
			cancel.Click += new EventHandler(cancel_Click);
			this.Controls.Add(cancel);

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The event that is called when the user presses "ok". It checks if the user entered a valid entry and
		/// closes the form.
		/// </summary>
		/// <param name="sender">
		/// The object that triggered the event.
		/// </param>
		/// <param name="e">
		/// The event arguments.
		/// </param>
		private void ok_Click(object sender, EventArgs e)
		{
			try
			{
				// Empty text, non-digits, values outside the Int32 range and values below 1
				// throw, which leaves _time as it was and keeps the form open.
				int time = Int32.Parse(_time_text.Text);
				if(time < 1)
					throw new FormatException();
				_time = time;
				// The panel must sit directly on a Form, and this is reached only after a
				// valid time is read.
				Form f = (Form) this.Parent;
				f.Close();
			}
			//exception to make sure that the user entered valid input
			catch
			{
				MessageBox.Show("Invalid time entered, you must enter an integer.");
			}
		}

		/// <summary>
		/// Called when the cancel button is pressed. This closes the form.
		/// </summary>
		/// <param name="sender">
		/// The object that triggered the event.
		/// </param>
		/// <param name="e">
		/// The event arguments.
		/// </param>
		private void cancel_Click(object sender, EventArgs e)
		{
			//Cancel
			Form f = (Form) this.Parent;
			// Time is left unchanged here, so it still holds 0 or the last accepted value.
			f.Close();
		}

	}
}
