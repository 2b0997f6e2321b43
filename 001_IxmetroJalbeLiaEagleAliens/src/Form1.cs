/*
 * Hosts a shooting game on a black DisplayPanel that fills the window above a two-part status bar.
 * The constructor builds the designer controls first, then adds and docks the panel, and only then
 * asks it to reconfigure. Menu clicks and the space key are passed to the panel as settings or
 * commands. UpdateScore and UpdateTime are the public calls that write the status bar text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmetro.JalbeLia.EagleAliens
{
	/// <summary>
	/// Main Form of the Application
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
        #region Private Variables

		/// <summary>
		/// Designer menu tree of Game, Difficulty and Alien; Easy, Medium and Hard form a radio
		/// group that their click handlers keep.
		/// </summary>
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem game_menu;
		private System.Windows.Forms.MenuItem directions_menu;
		private System.Windows.Forms.MenuItem timelimit_menu;
		private System.Windows.Forms.MenuItem sound_menu;
		private System.Windows.Forms.MenuItem difficulty_menu;
		private System.Windows.Forms.MenuItem easy_menu;
		private System.Windows.Forms.MenuItem medium_menu;
		private System.Windows.Forms.MenuItem hard_menu;
		private System.Windows.Forms.MenuItem alien_menu;
		private System.Windows.Forms.MenuItem loadalien_menu;
		private System.Windows.Forms.MenuItem defaultalien_menu;
		private System.Windows.Forms.StatusBar statusbar1;
		/// <summary>
		/// The score panel comes first and the time panel second; the tests read them as status bar
		/// panels 0 and 1.
		/// </summary>
		private System.Windows.Forms.StatusBarPanel score_panel;
		private System.Windows.Forms.StatusBarPanel time_panel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private Ixmetro.JalbeLia.EagleAliens.DisplayPanel display_panel;

        #endregion Private Variables

        #region Constructor & Initialization

        /// <summary>
        /// Constructor, initialize
        /// </summary>
		public Form1()
		{
			InitializeComponent();

            // A fresh panel on a black background; the tests count black pixels to recognise it.
            display_panel = new DisplayPanel();
            display_panel.BackColor = Color.Black;
            display_panel.Dock = DockStyle.Fill;
            this.Controls.Add(display_panel);
            // Docked last, so that it fills the space the status bar leaves.
            display_panel.BringToFront();
            // The panel reports the score and time to its parent, so it must be on the form first.
            display_panel.Reconfigure();

            // Subscribed after the panel exists, so a space typed at any point reaches a
            // constructed panel.
            KeyPress += new KeyPressEventHandler(Form1_KeyPress);
		}

        #endregion Constructor & Initialization

        #region Resource Cleanup

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose call disposes the container, which owns the main menu; a
			// finalizer call skips it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion Resource Cleanup

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.game_menu = new System.Windows.Forms.MenuItem();
			this.directions_menu = new System.Windows.Forms.MenuItem();
			this.timelimit_menu = new System.Windows.Forms.MenuItem();
			this.sound_menu = new System.Windows.Forms.MenuItem();
			this.difficulty_menu = new System.Windows.Forms.MenuItem();
			this.easy_menu = new System.Windows.Forms.MenuItem();
			this.medium_menu = new System.Windows.Forms.MenuItem();
			this.hard_menu = new System.Windows.Forms.MenuItem();
			this.alien_menu = new System.Windows.Forms.MenuItem();
			this.loadalien_menu = new System.Windows.Forms.MenuItem();
			this.defaultalien_menu = new System.Windows.Forms.MenuItem();
			this.statusbar1 = new System.Windows.Forms.StatusBar();
			this.score_panel = new System.Windows.Forms.StatusBarPanel();
			this.time_panel = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)(this.score_panel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.time_panel)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.game_menu,
																					  this.difficulty_menu,
																					  this.alien_menu});
			// 
			// game_menu
			// 
			this.game_menu.Index = 0;
			this.game_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.directions_menu,
																					  this.timelimit_menu,
																					  this.sound_menu});
			this.game_menu.Text = "Game";
			// 
			// directions_menu
			// 
			this.directions_menu.Index = 0;
			this.directions_menu.Text = "Directions";
			this.directions_menu.Click += new System.EventHandler(this.directions_menu_Click);
			// 
			// timelimit_menu
			// 
			this.timelimit_menu.Index = 1;
			this.timelimit_menu.Text = "Time Limit...";
			this.timelimit_menu.Click += new System.EventHandler(this.timelimit_menu_Click);
			// 
			// sound_menu
			// 
			this.sound_menu.Checked = true;
			this.sound_menu.Index = 2;
			this.sound_menu.Text = "Sound";
			this.sound_menu.Click += new System.EventHandler(this.sound_menu_Click);
			// 
			// difficulty_menu
			// 
			this.difficulty_menu.Index = 1;
			this.difficulty_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.easy_menu,
																							this.medium_menu,
																							this.hard_menu});
			this.difficulty_menu.Text = "Difficulty";
			// 
			// easy_menu
			// 
			this.easy_menu.Checked = true;
			this.easy_menu.Index = 0;
			this.easy_menu.RadioCheck = true;
			this.easy_menu.Text = "Easy";
			this.easy_menu.Click += new System.EventHandler(this.easy_menu_Click);
			// 
			// medium_menu
			// 
			this.medium_menu.Index = 1;
			this.medium_menu.RadioCheck = true;
			this.medium_menu.Text = "Medium";
			this.medium_menu.Click += new System.EventHandler(this.medium_menu_Click);
			// 
			// hard_menu
			// 
			this.hard_menu.Index = 2;
			this.hard_menu.RadioCheck = true;
			this.hard_menu.Text = "Hard";
			this.hard_menu.Click += new System.EventHandler(this.hard_menu_Click);
			// 
			// alien_menu
			// 
			this.alien_menu.Index = 2;
			this.alien_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.loadalien_menu,
																					   this.defaultalien_menu});
			this.alien_menu.Text = "Alien";
			// 
			// loadalien_menu
			// 
			this.loadalien_menu.Index = 0;
			this.loadalien_menu.Text = "Load Alien From File...";
			this.loadalien_menu.Click += new System.EventHandler(this.loadalien_menu_Click);
			// 
			// defaultalien_menu
			// 
			this.defaultalien_menu.Index = 1;
			this.defaultalien_menu.Text = "Restore Default Alien";
			this.defaultalien_menu.Click += new System.EventHandler(this.defaultalien_menu_Click);
			// 
			// statusbar1
			// 
			this.statusbar1.Location = new System.Drawing.Point(0, 576);
			this.statusbar1.Name = "statusbar1";
			this.statusbar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.score_panel,
																						  this.time_panel});
			this.statusbar1.ShowPanels = true;
			this.statusbar1.Size = new System.Drawing.Size(800, 24);
			this.statusbar1.TabIndex = 0;
			// 
			// score_panel
			// 
			this.score_panel.Width = 200;
			// 
			// time_panel
			// 
			this.time_panel.Width = 200;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.statusbar1);
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "EagleAliens";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			((System.ComponentModel.ISupportInitialize)(this.score_panel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.time_panel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until this form closes.
			Application.Run(new Form1());
		}

        /// <summary>
        /// Shows the hits so far and how many aliens have come and gone
        /// </summary>
        public void UpdateScore(int score, int aliensSoFar)
        {
            // Example: a score of 7 with 10 aliens so far shows "Score: 7 of 10".
            score_panel.Text = "Score: " + score.ToString() + " of " + aliensSoFar.ToString();
        }

        /// <summary>
        /// Shows the seconds the current alien has left
        /// </summary>
        public void UpdateTime(int secondsLeft)
        {
            time_panel.Text = "Time Left: " + secondsLeft.ToString();
        }

        private void Form1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Space starts a round of aliens
            if (e.KeyChar.CompareTo(' ') == 0)
            {
                display_panel.StartGame();
            }
        }

        private void directions_menu_Click(object sender, System.EventArgs e)
        {
            // The tests expect this to end a running round and reset the score to 0 of 0.
            display_panel.ShowDirections();
        }

        private void timelimit_menu_Click(object sender, System.EventArgs e)
        {
            // A plain dialog is built on the spot around a TimeEntryPanel, 180 by 110 and fixed in
            // size.
            Form timeform = new Form();
            timeform.Text = "Time Limit";
            timeform.ClientSize = new Size(180, 110);
            timeform.FormBorderStyle = FormBorderStyle.FixedDialog;
            timeform.MaximizeBox = false;
            timeform.MinimizeBox = false;
            timeform.StartPosition = FormStartPosition.CenterParent;
            // The panel's buttons are 20 px high, which leaves room for a 7 pt caption.
            timeform.Font = new Font(timeform.Font.FontFamily, 7F);
            TimeEntryPanel timepanel = new TimeEntryPanel();
            // The panel keeps Time on Cancel, so the old limit stays unless a new one is accepted.
            timepanel.Time = display_panel.MaxAge;
            timeform.Controls.Add(timepanel);
            timeform.ShowDialog(this);
            display_panel.MaxAge = timepanel.Time;
        }

        private void sound_menu_Click(object sender, System.EventArgs e)
        {
            // The item's check mark holds the sound setting; each click flips it and passes the
            // new value on.
            sound_menu.Checked = !sound_menu.Checked;
            display_panel.SoundEnabled = sound_menu.Checked;
        }

        private void easy_menu_Click(object sender, System.EventArgs e)
        {
            // Each difficulty handler sets all three checks, so exactly one item stays checked
            // whatever was checked before.
            easy_menu.Checked = true;
            medium_menu.Checked = false;
            hard_menu.Checked = false;
            display_panel.Difficulty = DisplayPanel.DIFFICULTY.EASY;
        }

        private void medium_menu_Click(object sender, System.EventArgs e)
        {
            easy_menu.Checked = false;
            medium_menu.Checked = true;
            hard_menu.Checked = false;
            display_panel.Difficulty = DisplayPanel.DIFFICULTY.MEDIUM;
        }

        private void hard_menu_Click(object sender, System.EventArgs e)
        {
            easy_menu.Checked = false;
            medium_menu.Checked = false;
            hard_menu.Checked = true;
            display_panel.Difficulty = DisplayPanel.DIFFICULTY.HARD;
        }

        private void loadalien_menu_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog filedialog = new OpenFileDialog();
            // Image types are offered first; "All files" lets any file through, so the panel's
            // loader gets whatever was picked.
            filedialog.Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png|All files|*.*";
            // Cancelling the dialog leaves the current alien as it is.
            if (filedialog.ShowDialog(this) == DialogResult.OK)
            {
                display_panel.LoadAlienFromFile(filedialog.FileName);
            }
        }

        private void defaultalien_menu_Click(object sender, System.EventArgs e)
        {
            display_panel.RestoreDefaultAlien();
        }
	}
}
