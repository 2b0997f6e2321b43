/*
 * Hosts a drawing panel that fills the window above a status bar, and turns menu clicks into
 * settings on that panel: shape, color mode and background. Within each menu group, the handlers
 * keep exactly one item checked. Pressing the spacebar switches the panel's EnableDrawing flag on
 * or off and updates the status bar text. Printing asks for a dedication first and then shows the
 * print dialog. The PrintPage handler swaps the panel's DrawData for a scaled copy, has the panel
 * draw it onto the page, writes the dedication lines below it, and then puts the original data
 * back.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Ixmetro.JalbeLia.EagleEyesPaint
{
	/// <summary>
	/// Main Form of the Application
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
        #region Private Variables

        private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem filemenu;
		private System.Windows.Forms.MenuItem edit_menu;
		private System.Windows.Forms.MenuItem drawingmode_menu;
		private System.Windows.Forms.MenuItem backgroundcolor_menu;
		private System.Windows.Forms.MenuItem print_menu;
		private System.Windows.Forms.MenuItem quit_menu;
		private System.Windows.Forms.MenuItem clear_menu;
		private System.Windows.Forms.MenuItem square_menu;
		private System.Windows.Forms.MenuItem circle_menu;
		private System.Windows.Forms.MenuItem stars_menu;
		private System.Windows.Forms.MenuItem separator_menu;
		private System.Windows.Forms.MenuItem randomcolors_menu;
		private System.Windows.Forms.MenuItem redwhiteblue_menu;
		private System.Windows.Forms.MenuItem white_menu;
		private System.Windows.Forms.MenuItem black_menu;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusBar statusbar1;
		private System.Windows.Forms.MenuItem randomfreaky_menu;
        private Ixmetro.JalbeLia.EagleEyesPaint.PaintPanel drawing_panel;
        /// <summary>
        /// Created once in the constructor and reused for every print, so each page is drawn from
        /// whatever the panel and _dedication hold when Print is called.
        /// </summary>
        private PrintDocument _printdoc;
        /// <summary>
        /// Set from the dedication dialog or the Dedication property; the PrintPage handler calls
        /// Split on it, so it needs a value before any page is printed.
        /// </summary>
        private string _dedication;

        /// <summary>
        /// Win32 import; CX_SCREEN and CY_SCREEN below are the metric ids for screen width and
        /// height.
        /// </summary>
        [DllImport ("user32.dll")]
        public static extern int GetSystemMetrics(int id);
        public static int CX_SCREEN = 0;
        public static int CY_SCREEN = 1;

        private System.Windows.Forms.MenuItem printpreview_menu;
        private System.Windows.Forms.MenuItem help_menu;
        private System.Windows.Forms.MenuItem about_menu;
        private System.Windows.Forms.MenuItem manual_menu;
        #endregion Private Variables

        #region Public Properties

        /// <summary>
        /// The Printable Document
        /// </summary>
        public PrintDocument PrintDoc
        {
            get { return _printdoc; }
        }

        /// <summary>
        /// The Dedication that will be printed at the bottom of a paper print out
        /// </summary>
        public string Dedication
        {
            get { return _dedication; }
            set { _dedication = value; }
        }

        #endregion Public Properties

        #region Constructor & Initialization

        /// <summary>
        /// Constructor, initialize
        /// </summary>
        public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The handler is attached once here, so both Print and a preview render through
            // _printdoc_PrintPage.
            _printdoc = new PrintDocument();
            _printdoc.PrintPage += new PrintPageEventHandler(_printdoc_PrintPage);

            // The panel is built in code rather than by the designer, and its white background
            // matches white_menu, which the designer checks at start.
            drawing_panel = new PaintPanel();
            drawing_panel.BackColor = Color.White;
            drawing_panel.Dock = DockStyle.Fill;
            drawing_panel.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(drawing_panel);
            // Docked last, so that it fills the space the status bar leaves.
            drawing_panel.BringToFront();

            // Replaces the icon the designer loaded, but only if the embedded App.ico resource is
            // found.
            load_icons();

            KeyPress += new KeyPressEventHandler(MainForm_KeyPress);
            // Keeps the window from shrinking below 350 by 200 pixels.
            this.MinimumSize = new Size(350, 200);
		}

        /// <summary>
        /// Extract the Windows Icons from the assembly and bind
        /// them to the MainForm
        /// </summary>
        private void load_icons()
        {
            Assembly _assembly = Assembly.GetExecutingAssembly();

            // The name must be the default namespace plus the file name; a mismatch returns null
            // and the designer icon stays.
            Stream image_stream = _assembly.GetManifestResourceStream("Ixmetro.JalbeLia.EagleEyesPaint.App.ico");
            if (image_stream != null)
            {
                this.Icon = new Icon(image_stream);
            }
        }

        #endregion Constructor & Initialization
		
        #region Resource Cleanup

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components, including mainMenu1 through the container, are released only on
			// an explicit Dispose, not from the finalizer.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.filemenu = new System.Windows.Forms.MenuItem();
			this.print_menu = new System.Windows.Forms.MenuItem();
			this.printpreview_menu = new System.Windows.Forms.MenuItem();
			this.quit_menu = new System.Windows.Forms.MenuItem();
			this.edit_menu = new System.Windows.Forms.MenuItem();
			this.clear_menu = new System.Windows.Forms.MenuItem();
			this.drawingmode_menu = new System.Windows.Forms.MenuItem();
			this.square_menu = new System.Windows.Forms.MenuItem();
			this.circle_menu = new System.Windows.Forms.MenuItem();
			this.stars_menu = new System.Windows.Forms.MenuItem();
			this.separator_menu = new System.Windows.Forms.MenuItem();
			this.randomcolors_menu = new System.Windows.Forms.MenuItem();
			this.redwhiteblue_menu = new System.Windows.Forms.MenuItem();
			this.randomfreaky_menu = new System.Windows.Forms.MenuItem();
			this.backgroundcolor_menu = new System.Windows.Forms.MenuItem();
			this.white_menu = new System.Windows.Forms.MenuItem();
			this.black_menu = new System.Windows.Forms.MenuItem();
			this.help_menu = new System.Windows.Forms.MenuItem();
			this.about_menu = new System.Windows.Forms.MenuItem();
			this.statusbar1 = new System.Windows.Forms.StatusBar();
			this.manual_menu = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.filemenu,
																					  this.edit_menu,
																					  this.drawingmode_menu,
																					  this.backgroundcolor_menu,
																					  this.help_menu});
			// 
			// filemenu
			// 
			this.filemenu.Index = 0;
			this.filemenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.print_menu,
																					 this.printpreview_menu,
																					 this.quit_menu});
			this.filemenu.Text = "File";
			// 
			// print_menu
			// 
			this.print_menu.Index = 0;
			this.print_menu.Text = "Print";
			this.print_menu.Click += new System.EventHandler(this.print_menu_Click);
			// 
			// printpreview_menu
			// 
			this.printpreview_menu.Enabled = false;
			this.printpreview_menu.Index = 1;
			this.printpreview_menu.Text = "Print Preview";
			this.printpreview_menu.Visible = false;
			this.printpreview_menu.Click += new System.EventHandler(this.printpreview_menu_Click);
			// 
			// quit_menu
			// 
			this.quit_menu.Index = 2;
			this.quit_menu.Text = "Quit";
			this.quit_menu.Click += new System.EventHandler(this.quit_menu_Click);
			// 
			// edit_menu
			// 
			this.edit_menu.Index = 1;
			this.edit_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.clear_menu});
			this.edit_menu.Text = "Edit";
			// 
			// clear_menu
			// 
			this.clear_menu.Index = 0;
			this.clear_menu.Text = "Clear";
			this.clear_menu.Click += new System.EventHandler(this.clear_menu_Click);
			// 
			// drawingmode_menu
			// 
			this.drawingmode_menu.Index = 2;
			this.drawingmode_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.square_menu,
																							 this.circle_menu,
																							 this.stars_menu,
																							 this.separator_menu,
																							 this.randomcolors_menu,
																							 this.redwhiteblue_menu,
																							 this.randomfreaky_menu});
			this.drawingmode_menu.Text = "Drawing Mode";
			// 
			// square_menu
			// 
			this.square_menu.Checked = true;
			this.square_menu.Index = 0;
			this.square_menu.RadioCheck = true;
			this.square_menu.Text = "Square";
			this.square_menu.Click += new System.EventHandler(this.square_menu_Click);
			// 
			// circle_menu
			// 
			this.circle_menu.Index = 1;
			this.circle_menu.RadioCheck = true;
			this.circle_menu.Text = "Circle";
			this.circle_menu.Click += new System.EventHandler(this.circle_menu_Click);
			// 
			// stars_menu
			// 
			this.stars_menu.Index = 2;
			this.stars_menu.RadioCheck = true;
			this.stars_menu.Text = "Stars";
			this.stars_menu.Click += new System.EventHandler(this.stars_menu_Click);
			// 
			// separator_menu
			// 
			this.separator_menu.Index = 3;
			this.separator_menu.Text = "-";
			// 
			// randomcolors_menu
			// 
			this.randomcolors_menu.Checked = true;
			this.randomcolors_menu.Index = 4;
			this.randomcolors_menu.RadioCheck = true;
			this.randomcolors_menu.Text = "Random Colors";
			this.randomcolors_menu.Click += new System.EventHandler(this.randomcolors_menu_Click);
			// 
			// redwhiteblue_menu
			// 
			this.redwhiteblue_menu.Index = 5;
			this.redwhiteblue_menu.RadioCheck = true;
			this.redwhiteblue_menu.Text = "Red White and Blue";
			this.redwhiteblue_menu.Click += new System.EventHandler(this.redwhiteblue_menu_Click);
			// 
			// randomfreaky_menu
			// 
			this.randomfreaky_menu.Enabled = false;
			this.randomfreaky_menu.Index = 6;
			this.randomfreaky_menu.Text = "Random Freaky";
			this.randomfreaky_menu.Visible = false;
			this.randomfreaky_menu.Click += new System.EventHandler(this.randomfreaky_Click);
			// 
			// backgroundcolor_menu
			// 
			this.backgroundcolor_menu.Index = 3;
			this.backgroundcolor_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.white_menu,
																								  this.black_menu});
			this.backgroundcolor_menu.Text = "Background Color";
			// 
			// white_menu
			// 
			this.white_menu.Checked = true;
			this.white_menu.Index = 0;
			this.white_menu.RadioCheck = true;
			this.white_menu.Text = "White";
			this.white_menu.Click += new System.EventHandler(this.white_menu_Click);
			// 
			// black_menu
			// 
			this.black_menu.Index = 1;
			this.black_menu.RadioCheck = true;
			this.black_menu.Text = "Black";
			this.black_menu.Click += new System.EventHandler(this.black_menu_Click);
			// 
			// help_menu
			// 
			this.help_menu.Index = 4;
			this.help_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.manual_menu,
																					  this.about_menu});
			this.help_menu.Text = "Help";
			// 
			// about_menu
			// 
			this.about_menu.Index = 1;
			this.about_menu.Text = "About EaglePaint";
			this.about_menu.Click += new System.EventHandler(this.about_menu_Click);
			// 
			// statusbar1
			// 
			this.statusbar1.Location = new System.Drawing.Point(0, 426);
			this.statusbar1.Name = "statusbar1";
			this.statusbar1.Size = new System.Drawing.Size(492, 24);
			this.statusbar1.TabIndex = 0;
			this.statusbar1.Text = "Hit Spacebar To Start Drawing";
			// 
			// manual_menu
			// 
			this.manual_menu.Index = 0;
			this.manual_menu.Text = "Manual";
			this.manual_menu.Click += new System.EventHandler(this.manual_menu_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(492, 450);
			this.Controls.Add(this.statusbar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "EaglePaint";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop on the STA thread until the form closes.
			Application.Run(new MainForm());
		}

		private void quit_menu_Click(object sender, System.EventArgs e)
		{
			//close the application
            this.Close();
		}

		/// <summary>
		/// RadioCheck only draws a radio-style mark and does not make items exclusive, so each
		/// background handler sets one check mark and clears the other by hand.
		/// </summary>
		private void white_menu_Click(object sender, System.EventArgs e)
		{
            drawing_panel.BackColor = Color.White;
            white_menu.Checked = true;
            black_menu.Checked = false;
		}

		private void black_menu_Click(object sender, System.EventArgs e)
		{
            drawing_panel.BackColor = Color.Black;
            white_menu.Checked = false;
            black_menu.Checked = true;
		}

		/// <summary>
		/// The shape handlers check their own item, clear the other two, and then tell the panel
		/// which shape to draw next.
		/// </summary>
		private void square_menu_Click(object sender, System.EventArgs e)
		{
            circle_menu.Checked = false;
            stars_menu.Checked = false;
            square_menu.Checked = true;
            drawing_panel.DrawShape = PaintPanel.Shapes.SQUARE;
        }

        private void circle_menu_Click(object sender, System.EventArgs e)
        {
            circle_menu.Checked = true;
            stars_menu.Checked = false;
            square_menu.Checked = false;
            drawing_panel.DrawShape = PaintPanel.Shapes.CIRCLE;
        }

        private void stars_menu_Click(object sender, System.EventArgs e)
        {
            circle_menu.Checked = false;
            stars_menu.Checked = true;
            square_menu.Checked = false;
            drawing_panel.DrawShape = PaintPanel.Shapes.STAR;
        }

        /// <summary>
        /// The hidden Random Freaky item is also unchecked here, so only one color mode ever shows
        /// a check mark.
        /// </summary>
        private void randomcolors_menu_Click(object sender, System.EventArgs e)
        {
            randomcolors_menu.Checked = true;
            redwhiteblue_menu.Checked = false;
            randomfreaky_menu.Checked = false;
            drawing_panel.DrawColor = PaintPanel.Colors.RANDOM;
        }

        private void redwhiteblue_menu_Click(object sender, System.EventArgs e)
        {
            randomcolors_menu.Checked = false;
            redwhiteblue_menu.Checked = true;
            randomfreaky_menu.Checked = false;
            drawing_panel.DrawColor = PaintPanel.Colors.RWB;
        }

        private void MainForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only the space character is handled; the new status text names what the next space
            // press will do.
            if (e.KeyChar.CompareTo(' ') == 0)
            {
                if (drawing_panel.EnableDrawing == true)
                {
                    statusbar1.Text = "Please Hit Spacebar To Start Drawing";
                    drawing_panel.EnableDrawing = false;
                }
                else
                {
                    statusbar1.Text = "Please Hit Spacebar To Stop Drawing";
                    drawing_panel.EnableDrawing = true;
                }
            }
        }

        private void randomfreaky_Click(object sender, System.EventArgs e)
        {
            randomcolors_menu.Checked = false;
            redwhiteblue_menu.Checked = false;
            randomfreaky_menu.Checked = true;
            drawing_panel.DrawColor = PaintPanel.Colors.RANDOMFREAKY;
        }

        private void print_menu_Click(object sender, System.EventArgs e)
        {
            // Shown modally, so the code below runs only after the user closes the dedication
            // form.
            PrintDedicationForm pdform = new PrintDedicationForm(this);
            pdform.ShowDialog();
            // Canceled and Dedication are plain fields, still readable once the form is disposed.
            pdform.Dispose();

            // Canceling returns before the print dialog appears and leaves the previous
            // _dedication unchanged.
            if (pdform.Canceled == false)
            {
                _dedication = pdform.Dedication;
            }
            else
            {
                return;
            }

            // The dialog is bound to _printdoc, so the printer settings chosen here apply to it;
            // PrintPage never sets HasMorePages, so one page is printed.
            PrintDialog printdialog = new PrintDialog();
            printdialog.Document = _printdoc;
            DialogResult diaresult = printdialog.ShowDialog();
            if (diaresult == DialogResult.OK)
            {
                _printdoc.Print();
            }
            printdialog.Dispose();
        }

        private void _printdoc_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float print_font_size = 26F;
            Font font = new Font("Times New Roman", print_font_size);
            SolidBrush fontbrush = new SolidBrush(Color.Black);
            // One scale factor is used for both axes, so the drawing keeps its proportions. For
            // example, with a page width of 850 and a panel width of 700, the factor is (850 -
            // 100) / 700 ≈ 1.071, and the point (350, 200) maps to (425, 264).
            double panelwidth = drawing_panel.Width;

            //printable calculations
            double printable_width = ev.PageBounds.Width;
            // This is the panel's height, not the page's; once scaled by the same factor, it marks
            // where the drawing ends on the page.
            double printable_height = drawing_panel.Height;
            double x_padding = 50;
            double y_padding = 50;
            double printable_width_factor = (printable_width - 2 * x_padding) / panelwidth;
            double printable_height_factor = printable_width_factor;

            //new draw data calculations
            ArrayList new_draw_data = new ArrayList();
            // DrawData is a list of rows, each a list of DrawInfo. The copy keeps each item's
            // shape and color and moves only P, and the int cast truncates the scaled coordinates.
            foreach (ArrayList row_data in drawing_panel.DrawData)
            {
                ArrayList new_row_data = new ArrayList();
                foreach (PaintPanel.DrawInfo item in row_data)
                {
                    double new_x = x_padding + printable_width_factor * item.P.X;
                    double new_y = y_padding + printable_height_factor * item.P.Y;
                    Point new_point = new Point((int)new_x, (int)new_y);
                    PaintPanel.DrawInfo new_item = new PaintPanel.DrawInfo();
                    new_item.P = new_point;
                    new_item.DrawColor = item.DrawColor;
                    new_item.Shape = item.Shape;
                    new_row_data.Add(new_item);
                }
                new_draw_data.Add(new_row_data);
            }

            //store old data
            ArrayList old_data = drawing_panel.DrawData;

            //set drawing mode with new data
            drawing_panel.DrawData = new_draw_data;

            //draw new data
            ev.Graphics.Clear(Color.White);
            // DrawShapes draws whatever DrawData holds, which is why the scaled copy is swapped in
            // before this call and the original is restored afterward.
            drawing_panel.DrawShapes(ev.Graphics);

            //dedication
            double y_offset = printable_height_factor * printable_height + 2 * y_padding;
            double x_offset = 7 * (48 - get_longest_dedication_line_length());
            // Only '\n' splits lines, so a "\r\n" dedication keeps a '\r' at each line's end, and
            // that character counts in its Length.
            string[] dedication_array = _dedication.Split(new char[] { '\n' });
            int seperator = 0;
            foreach (string item in dedication_array)
            {
                // Each line is placed below the scaled drawing, two paddings down, plus 50 per
                // earlier line; with a factor of 1.071 and a panel height of 500, the first line
                // lands near y 636 and the second near 686. The x position shifts right by 7 for
                // each character short of 48, so a 20-character line starts at 50 + 196 = 246, and
                // lines longer than 48 shift left.
                y_offset = printable_height_factor * printable_height + 2 * y_padding + seperator;
                x_offset = 7 * (48 - item.Length);
                ev.Graphics.DrawString(item, font, fontbrush, (float)x_padding + (float)x_offset, (float)y_offset);
                seperator += 50;
            }

            //restore old data
            drawing_panel.DrawData = old_data;
            // The font and brush are created for each page, so they are disposed here when that
            // page is done.
            font.Dispose();
            fontbrush.Dispose();
        }

        /// <summary>
        /// Walks the string with IndexOf to cut it at each '\n' and returns the longest piece's
        /// length. For "ab\ncde" it returns 3; an empty dedication gives 0, and a trailing newline
        /// adds no empty line because the loop stops once nothing is left.
        /// </summary>
        private double get_longest_dedication_line_length()
        {
            ArrayList lines = new ArrayList();
            if (Dedication != "")
            {
                string str = Dedication;
                
                while (str != "")
                {
                    int index = str.IndexOf("\n");
                    if (index == -1)
                    {
                        lines.Add(str);
                        str = "";
                    }
                    else
                    {
                        lines.Add(str.Substring(0, index));
                        str = str.Remove(0, index + 1);
                    }
                }

                
            }

            int max_len = 0;
            foreach (string item in lines)
            {
                int len = item.Length;
                if (len > max_len) max_len = len;
            }

            return max_len;
        }

        /// <summary>
        /// Clearing is left entirely to the panel.
        /// </summary>
        private void clear_menu_Click(object sender, System.EventArgs e)
        {
            drawing_panel.ClearPoints();
        }

        private void printpreview_menu_Click(object sender, System.EventArgs e)
        {
            // The preview renders through the same PrintPage handler, so it uses whatever
            // _dedication already holds, without showing the dedication form.
            PrintPreviewDialog printpreviewdialog = new PrintPreviewDialog();
            printpreviewdialog.Document = _printdoc;
            printpreviewdialog.ShowDialog();
        }

        private void about_menu_Click(object sender, System.EventArgs e)
        {
            // Passes the form's current icon, which is either the embedded App.ico or the designer
            // icon.
            AboutBox aboutbox = new AboutBox(this.Icon);
            aboutbox.ShowDialog();
        }

        private void manual_menu_Click(object sender, System.EventArgs e)
        {
            // When neither way opens the manual, a message says so.
            try
            {
                // The relative name is resolved against the current working directory and opened
                // through the shell's file association.
                System.Diagnostics.Process.Start("EaglePaintManual.pdf"); 
            }
            catch
            {
                // Mono cannot open a document itself; xdg-open hands it to the desktop's PDF program.
                try { System.Diagnostics.Process.Start("xdg-open", "EaglePaintManual.pdf"); }
                catch { MessageBox.Show("Could not open EaglePaintManual.pdf."); }
            }
        }


    }
}
