/*
 * Runs a timed shooting game on a Windows Forms panel. A 50 ms timer calls game_loop, which spawns
 * aliens, tests the cursor's latest movement against the alien's box, counts down each alien's
 * lifetime and moves it according to difficulty. Paint draws whatever _mode selects and puts the
 * crosshairs on top. Kills are scored in Paint when the explosion animation ends, and timeouts in
 * game_loop; both lower _headcount, and the round ends at zero. Score and time go to the parent,
 * which must be a Form1 because several methods cast Parent to it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.IO;

namespace Ixmetro.JalbeLia.EagleAliens
{
	/// <summary>
	/// Shares state between the timer tick, Paint and MouseMove, which all run on the UI thread.
	/// </summary>
	public class DisplayPanel : System.Windows.Forms.Panel
	{
	

		/// <summary>
		/// Seconds an alien may live before it times out; game_loop counts down from this.
		/// </summary>
		private int _maxage=10;
		/// <summary>
		/// Aliens left in the round, reset to 10. The form is sent 10 minus this as the number of
		/// aliens used up.
		/// </summary>
		private int _headcount=10;

		private System.Windows.Forms.Timer _gameTimer;
		private Alien _alien;
		[DllImport("user32.dll")]
		public static extern bool GetCursorPos(ref System.Drawing.Point lpPoint);
		/// <summary>
		/// Called only from check_alien, with SND_FILENAME and SND_ASYNC so the explosion plays
		/// without blocking the tick.
		/// </summary>
		[DllImport("winmm.dll", SetLastError = true)]
			static extern bool PlaySound(
				string pszSound, 
				IntPtr hMod, 
				SoundFlags sf
				);
		
		private Image _explosion;
		private Image _crosshairs;
		private int _time_left;
		private int _score;
		private Point _cursorposition;
		private Point _lastcursorposition;
		/// <summary>
		/// Holds each hit alien's age in seconds as a boxed double; show_stats averages them.
		/// </summary>
		private ArrayList _killtimes = new ArrayList();
		private int _numexplosionframes;
		/// <summary>
		/// Holds the nine explosion frames; Paint steps through them by index.
		/// </summary>
		private ArrayList _explosions = new ArrayList();
		/// <summary>
		/// Set when an explosion finishes. Paint then leaves out the alien, and the next tick
		/// spawns a new one.
		/// </summary>
		private bool _dead_alien;
		private int _explode_index;
		private bool _explode;
		/// <summary>
		/// Set once per tick and cleared by Paint, so the explosion advances one frame per tick
		/// however often mouse moves cause repaints.
		/// </summary>
		private bool _update_explosion;

		private bool _soundenabled = true;

		
		public bool SoundEnabled
		{
			get { return _soundenabled; }
			set { _soundenabled = value; }
		}

		/// <summary>
		/// Setting this rescales the alien buffer at once, so the alien's size follows the setting
		/// without a restart.
		/// </summary>
		public DIFFICULTY Difficulty
		{
			get{return _difficulty;}
			set
			{
				_difficulty = value;
				resize_alien();
				this.Refresh();
			}
		}

		public int MaxAge
		{
			get{return _maxage;}
			set{_maxage = value;}
		}

		public int HeadCount
		{
			get{return _headcount;}
			set{_headcount = value;}
		}

		private DIFFICULTY _difficulty;
		private DISPLAYMODE _mode;
		private Pen _pen = new Pen(Color.Black, 1);
		private SolidBrush _blackbrush = new SolidBrush(Color.Black);
		private	System.Random _randomizer;
		private	System.Random _randomizer_jitter;
		private Rectangle _lastpos = new Rectangle();
		private Bitmap _alienbuffer;
		private PictureBox _pbox = new PictureBox();
		private Point _target_position = new Point();
		private DateTime _last_hit_time;
		private Bitmap _back_buffer;
		public DisplayPanel()
		{
			_pbox.Visible = false;
			_randomizer = new System.Random();
			_randomizer_jitter = new System.Random();
			_cursorposition = new Point();
			_lastcursorposition = new Point();
			// Starts at 10 with the default _maxage.
			_time_left = _maxage;
			_score = 0;
			_mode = DISPLAYMODE.DIRECTIONS;
			_gameTimer = new System.Windows.Forms.Timer();
			_gameTimer.Tick += new System.EventHandler(_gameTimer_Tick);
			// At 50 ms there are about 20 ticks a second. Movement, hit tests and explosion frames
			// advance once per tick.
			_gameTimer.Interval = 50;

			Assembly Asm = Assembly.GetExecutingAssembly();
			Stream stream = Asm.GetManifestResourceStream("Ixmetro.JalbeLia.EagleAliens.crosshairs.bmp");
			_crosshairs = Image.FromStream(stream);
			stream.Close();

			Stream stream2 = Asm.GetManifestResourceStream("Ixmetro.JalbeLia.EagleAliens.alien1.bmp");
			_alien = new Alien(Image.FromStream(stream2));
			stream2.Close();
			// _alien must already exist here. Difficulty still holds its default, EASY.
			resize_alien();
			
			for(int i=1;i<=9;i++)
			{
				string ss = "lg_expl"+i.ToString()+".jpg";
				Stream stream3 = Asm.GetManifestResourceStream("Ixmetro.JalbeLia.EagleAliens."+ss);
				_explosions.Add(Image.FromStream(stream3));
			}

			this.Paint+=new PaintEventHandler(this.DisplayPanel_Paint);
			this.MouseMove+=new MouseEventHandler(this.DisplayPanel_MouseMove);

			_last_hit_time = DateTime.Now-TimeSpan.FromSeconds(2);
			// Goes through the property, so resize_alien and Refresh run again.
			Difficulty = DIFFICULTY.EASY;

			this.Resize+=new EventHandler(this.DisplayPanel_Resize);

			Stream stream4 = Asm.GetManifestResourceStream("Ixmetro.JalbeLia.EagleAliens.fireworks_2.gif");
			_explosion = Image.FromStream(stream4);
			FrameDimension f = new FrameDimension(_explosion.FrameDimensionsList[0]);

			_numexplosionframes = _explosion.GetFrameCount(f);
			_back_buffer = new Bitmap(this.ClientRectangle.Width,this.ClientRectangle.Height);
		}

		/// <summary>
		/// Stops play and resets the counters. It reports a score of 0 and a full 10 seconds before
		/// repainting the instructions.
		/// </summary>
		public void ShowDirections()
		{
			_mode = DISPLAYMODE.DIRECTIONS;
			_gameTimer.Stop();
			_killtimes.Clear();
			_headcount = 10;
			_score = 0;
			((Form1)this.Parent).UpdateScore(_score,10-_headcount);
			((Form1)this.Parent).UpdateTime(10);
			this.Refresh();
		}

		/// <summary>
		/// Alien stretches any loaded image to 120x120, and resize_alien then scales that down for
		/// the current difficulty.
		/// </summary>
		public void LoadAlienFromFile(string filename)
		{
			// Alien keeps its own copy, so the file's image is released at once.
			using(Image image = Image.FromFile(filename))
				_alien = new Alien(image);
			resize_alien();
		}
		
		public void RestoreDefaultAlien()
		{
			Assembly Asm = Assembly.GetExecutingAssembly();
			Stream stream2 = Asm.GetManifestResourceStream("Ixmetro.JalbeLia.EagleAliens.alien1.bmp");
			_alien = new Alien(Image.FromStream(stream2));
			stream2.Close();
			resize_alien();
		}
		
		/// <summary>
		/// Enables double-buffered user painting and replaces the cursor with an icon built from an
		/// embedded bitmap. Because Parent is cast to Form1, the panel must already be on the form.
		/// </summary>
		public void Reconfigure()
		{
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.Cursor = null;
			Assembly Asm = Assembly.GetExecutingAssembly();
			Stream stream3 = Asm.GetManifestResourceStream("Ixmetro.JalbeLia.EagleAliens.tinycursor.bmp");
			Bitmap curbitmap = new Bitmap(Image.FromStream(stream3));
			stream3.Close();

			Graphics g = Graphics.FromImage(curbitmap);
			g.DrawImage(curbitmap,0,0);
			g.Dispose();
			IntPtr ico = curbitmap.GetHicon();
			Cursor c = new Cursor(ico);

			this.Cursor = c;
			((Form1)this.Parent).UpdateScore(_score,10-_headcount);
			((Form1)this.Parent).UpdateTime(_time_left);
		}


		/// <summary>
		/// The mode stays PREPARE_FOR_GAME while the alien is placed, so the Refresh inside
		/// NewAlien paints a black screen. NewAlien uses _alienbuffer's size for its random range,
		/// so a buffer must already exist.
		/// </summary>
		public void StartGame()
		{
			_mode = DISPLAYMODE.PREPARE_FOR_GAME;
			_explode = false;
			_killtimes.Clear();
			_headcount=10;
			_score=0;
			((Form1)this.Parent).UpdateScore(_score,10-_headcount);
			((Form1)this.Parent).UpdateTime(_time_left);
			NewAlien();	
			resize_alien();	
			_gameTimer.Start();
			// Resets the age again so the countdown starts together with the timer.
			_alien.ResetAge();
			_mode = DISPLAYMODE.PLAY_GAME;
			this.Refresh();
		}

		private void DisplayPanel_Paint(object sender, PaintEventArgs e)
		{
			switch(_mode)
			{
				case DISPLAYMODE.LAST_GAME_STATS:
					show_stats(e.Graphics);
					break;
				case DISPLAYMODE.PLAY_GAME:
					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					
					if(_explode)
					{
						// The explosion is always drawn 120x103 at the alien's top-left corner,
						// whatever the difficulty.
						e.Graphics.DrawImage((Image)_explosions[_explode_index],_alien.Position.X,_alien.Position.Y,120,103);
						if(_update_explosion)
						{
							// Advances after the frame is drawn. The frame at index 8 is the last
							// one shown; when the index reaches 9 the kill counts. For example,
							// after a hit, frame 0 shows on the immediate repaint and then about
							// nine more ticks pass before the score rises.
							if((_explode_index=_explode_index+1)>=9)
							{
								_explode_index = 0;
								_explode = false;
								_headcount--;
								_score++;
								((Form1)this.Parent).UpdateScore(_score,10-_headcount);
								_dead_alien = true;
							}
							_update_explosion=false;
						}
					}
					else if(!_dead_alien)
					{
						e.Graphics.DrawImage(_alienbuffer,_alien.Position.X,_alien.Position.Y);
					}
					
					break;
				case DISPLAYMODE.DIRECTIONS:
					show_directions(e.Graphics);
					break;
				case DISPLAYMODE.PREPARE_FOR_GAME:
					e.Graphics.Clear(Color.Black);
					break;
			}
			// A fresh copy is made on each paint so that black can be turned transparent. It is
			// centred on the cursor and drawn in every mode.
			Bitmap _t_crosshairs = new Bitmap(_crosshairs);
			_t_crosshairs.MakeTransparent(Color.Black);
			e.Graphics.DrawImage(_t_crosshairs,_cursorposition.X-(_t_crosshairs.Size.Width/2),_cursorposition.Y-(_t_crosshairs.Size.Height/2));
			_t_crosshairs.Dispose();
		}

		/// <summary>
		/// The alien image is always 120x120, so the buffer comes out square. On HARD, for example,
		/// height = 70.0*120/120 = 70, giving 70x70. The old buffer is disposed first.
		/// </summary>
		private void resize_alien()
		{
			// The program takes alien1.bmp and shrinks it
			// according to current difficulty setting.
			// If the user loaded a different alien, the
			// program uses the new one instead.
			
			if(_alienbuffer != null)
				_alienbuffer.Dispose();
			if(Difficulty == DIFFICULTY.EASY)
			{	
				int width = 120;
				int height = (int)(120.0*_alien.Image.Height/_alien.Image.Width);
				_alienbuffer = new Bitmap(_alien.Image,width,height);
			}
			else if (Difficulty == DIFFICULTY.MEDIUM)
			{

				int width = 100;
				int height = (int)(100.0*_alien.Image.Height/_alien.Image.Width);
				_alienbuffer = new Bitmap(_alien.Image,width,height);
			}
			else
			{
				int width = 70;
				int height = (int)(70.0*_alien.Image.Height/_alien.Image.Width);
				_alienbuffer = new Bitmap(_alien.Image,width,height);
			}
		}

		/// <summary>
		/// Keeps the scaled image, birth time and position. Every accessor takes the mutex, so each
		/// read or write happens on its own.
		/// </summary>
		protected class Alien
		{
			private Image _image;
			private DateTime _birthtime;
			private System.Threading.Mutex _mutex = new System.Threading.Mutex();
			private Point _position = new Point(0,0);

			public Alien(Image I)
			{
				_image = new Bitmap(I,120,120);
				_birthtime = DateTime.Now;
			}

			/// <summary>
			/// Returns the seconds since construction or since the last ResetAge.
			/// </summary>
			public double Age()
			{
				_mutex.WaitOne();
				double age = (DateTime.Now-_birthtime).TotalSeconds;
				_mutex.ReleaseMutex(); 
				return age;
			}

			public Image Image
			{
				get
				{
					_mutex.WaitOne();
					Image I = _image; 
					_mutex.ReleaseMutex(); 
					return I;
				}
			}

			public void ResetAge()
			{
				_mutex.WaitOne(); 
				_birthtime = DateTime.Now; 
				_mutex.ReleaseMutex();  
			}
			
			public Point Position
			{
				get
				{
					_mutex.WaitOne();
					Point P = _position; 
					_mutex.ReleaseMutex(); 
					return P;
				}
				set
				{
					_mutex.WaitOne(); 
					_position = value; 
					_mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Uses straight-line distance, which must be strictly above 100. The points (0,0) and
		/// (60,80) are exactly 100 apart, so they return false.
		/// </summary>
		public bool far_enough(Point P)
		{
			double distance=Math.Sqrt(Math.Pow(P.X-_alien.Position.X,2)+Math.Pow(P.Y-_alien.Position.Y,2));
			if(distance > 100)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Draws random spots until one lies more than 100 px from the current alien. Y starts at
		/// 56, which leaves a top band clear. The panel must be at least as wide as the buffer and
		/// at least 56 plus the buffer height tall, or Random.Next throws.
		/// </summary>
		public void NewAlien()
		{
			_dead_alien = false;
			_alien.ResetAge();
			Point P;
			do
			{
				P = new Point();
				P.X = _randomizer.Next(0,Width-_alienbuffer.Width);
				P.Y = _randomizer.Next(56,Height-_alienbuffer.Height);
			}while(!far_enough(P));
			_alien.Position = P;
			// The medium and hard wander starts from the spawn point.
			_target_position = P;
			this.Refresh();
		}

		/// <summary>
		/// Invalidates areas around both the old and the new cursor spots, so the old crosshairs
		/// are erased and the new ones drawn.
		/// </summary>
		private void DisplayPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_lastcursorposition = _cursorposition;
			_cursorposition.X = e.X;
			_cursorposition.Y = e.Y;
			Rectangle R = new Rectangle(_lastcursorposition.X-50,_lastcursorposition.Y-50,_crosshairs.Width+30,_crosshairs.Height+30);
			Invalidate(R);
			Rectangle R2 = new Rectangle(e.X-50,e.Y-50,_crosshairs.Width+30,_crosshairs.Height+30);
			Invalidate(R2);
		}

		/// <summary>
		/// Builds the alien's four corners from the buffer size and tests each edge against the
		/// segment the cursor swept. compare_segments reads that segment from the cursor fields.
		/// </summary>
		private bool intersects(double x1, double y1, double x2,double y2)
		{
			PointF p1 = new PointF();
			PointF p2 = new PointF();
			PointF p3 = new PointF();
			PointF p4 = new PointF();
			
			p1.X= (float)x1;
			p1.Y= (float)y1;

			p2.X= (float)x1+_alienbuffer.Width;
			p2.Y= (float)y1;

			p3.X= (float)x1+_alienbuffer.Width;
			p3.Y= (float)y1+_alienbuffer.Height;

			p4.X= (float)x1;
			p4.Y= (float)y1+_alienbuffer.Height;

			PointF current_sight_reticule = new PointF();
			current_sight_reticule.X = (float)x2;
			current_sight_reticule.Y = (float)y2;
				
			if(compare_segments(current_sight_reticule,p1,p2))
				return true;

			if(compare_segments(current_sight_reticule,p2,p3))
				return true;
			
			if(compare_segments(current_sight_reticule,p3,p4))
				return true;
			
			if(compare_segments(current_sight_reticule,p4,p1))
				return true;

			return false;
		}
		
		/// <summary>
		/// Uses the parametric intersection of segment P1-P2 (current to last cursor) with edge
		/// P3-P4. ub_t is the cross-product denominator; when it is below 0.5 the lines are near
		/// parallel or the cursor has not moved, and the method returns false. Example: last (0,5),
		/// current (10,5), edge (5,0)-(5,10) give ub_t=-100, ua_t=-50 and u_b=-50. Both ua and ub
		/// are 0.5, so the segments cross.
		/// </summary>
		private bool compare_segments(PointF CSR,PointF P3,PointF P4)
		{
			PointF P1 = new PointF();
			PointF P2 = new PointF();
			P1.X = _cursorposition.X;
			P1.Y = _cursorposition.Y;
			P2.X = _lastcursorposition.X;
			P2.Y = _lastcursorposition.Y;

			float ua_t = (P4.X - P3.X) * (P1.Y - P3.Y) - (P4.Y - P3.Y) * (P1.X - P3.X);
			float ub_t = (P4.Y - P3.Y) * (P2.X - P1.X) - (P4.X - P3.X) * (P2.Y - P1.Y);
			float u_b  = (P2.X - P1.X) * (P1.Y - P3.Y) + (P2.Y - P1.Y) * (P3.X - P1.X);
			
			if(Math.Abs(ub_t) < .5f)
				return false;
			
			float ua = ua_t / ub_t;
			float ub = u_b / ub_t; 

			if(ua<0 || ua > 1)
				return false;
			if(ub<0 || ub > 1)
				return false;
			return true;
		}


		private bool inside(double x1,double y1, double x2, double y2)
		{
			// Uses strict comparisons, so a cursor lying exactly on an edge does not count as
			// inside.
			return ((x2 > x1)&&(x2<(x1+_alienbuffer.Width))&&(y2>y1)&&(y2<(y1+_alienbuffer.Height)));
		}

		/// <summary>
		/// A swipe that crosses an edge counts as a hit even when no sampled point lands inside the
		/// alien. Resetting _lastcursorposition afterwards starts the next segment from here.
		/// </summary>
		private void check_alien()
		{
			double x1, y1, x2, y2;
			x1 = _alien.Position.X;
			y1 = _alien.Position.Y;

			x2 = _cursorposition.X;
			y2 = _cursorposition.Y;
				
			if(intersects(x1,y1,x2,y2)||inside(x1,y1,x2,y2))
			{
				_explode = true;
				if(_soundenabled)
					PlaySound("Explosion.wav", IntPtr.Zero, SoundFlags.SND_FILENAME | SoundFlags.SND_ASYNC);
				_last_hit_time = DateTime.Now;
				_killtimes.Add(_alien.Age());
				this.Refresh();
			}
			_lastcursorposition = _cursorposition;
		}

		private void move_alien()
		{
			// The area invalidated around the alien is larger
			// than the alien itself, so that the background
			// around its previous position is redrawn too.

			switch(Difficulty)
			{
				// On EASY the alien never moves; each tick only repaints its area.
				case DIFFICULTY.EASY:
					Rectangle R = new Rectangle(_alien.Position.X-15,_alien.Position.Y-15,_alienbuffer.Width+30,_alienbuffer.Height+30);
					Invalidate(R);
					break;
				case DIFFICULTY.MEDIUM:
					move_alien_medium();
					break;
				case DIFFICULTY.HARD:
					move_alien_hard();
					break;

			}
		}

		/// <summary>
		/// Each tick the target drifts by 200*(0.5-NextDouble()), which falls in (-100,100] per
		/// axis. The alien then moves 0.1% of the way toward it, and the result is truncated. For
		/// example, x=100 with target 0 gives 99.9, which becomes 99.
		/// </summary>
		private void move_alien_medium()
		{
			double dx = 200;
			double dy = 200;
			double its_memory = 0.999;



			Point position = _alien.Position;

			double distance_from_goal;
			distance_from_goal = Math.Sqrt(Math.Pow(_alien.Position.X-_target_position.X,2)+Math.Pow(_alien.Position.Y-_target_position.Y,2));
			// When the alien is within 20 px of the target, a fresh target is picked anywhere in
			// the play area.
			if(distance_from_goal<20)
			{
				_target_position.X = _randomizer.Next(0,Width-100);
				_target_position.Y = _randomizer.Next(56,Height-100);
			}


			dx = dx*(0.5-_randomizer.NextDouble());
			dy = dy*(0.5-_randomizer.NextDouble());

			_target_position.X = (_target_position.X+(int)Math.Round(dx));
			_target_position.Y = (_target_position.Y+(int)Math.Round(dy));
  
			int new_x_position;
			int new_y_position;

			new_x_position = (int)(position.X*its_memory+_target_position.X*(1-its_memory));
			new_y_position = (int)(position.Y*its_memory+_target_position.Y*(1-its_memory));


			// Clamps the alien to the panel and keeps it below the 56-pixel top band.
			if(new_x_position>this.Width-_alienbuffer.Width)
				new_x_position = this.Width-_alienbuffer.Width;
			if(new_x_position<0)
				new_x_position = 0;
			
			if(new_y_position>this.Height-_alienbuffer.Height)
				new_y_position = this.Height-_alienbuffer.Height;
			if(new_y_position<56)
				new_y_position = 56;

			_lastpos = new Rectangle(position,_alienbuffer.Size);
			_alien.Position = new Point(new_x_position,new_y_position);
			// Invalidates the spot the alien left, with a 15-pixel margin.
			Rectangle R = new Rectangle(position.X-15,position.Y-15,_alienbuffer.Width+30,_alienbuffer.Height+30);
			Invalidate(R);
		}

		// _target_position is the next "True seeking" position

		private void move_alien_hard()
		{
		
			// Uses the same target drift as medium, then adds jitter.
			double dx = 200;
			double dy = 200;
			double its_memory = 0.999;



			Point position = _alien.Position;

			double distance_from_goal;
			distance_from_goal = Math.Sqrt(Math.Pow(_alien.Position.X-_target_position.X,2)+Math.Pow(_alien.Position.Y-_target_position.Y,2));
			if(distance_from_goal<20)
			{
				_target_position.X = _randomizer.Next(0,Width-100);
				_target_position.Y = _randomizer.Next(56,Height-100);
			}


			dx = dx*(0.5-_randomizer.NextDouble());
			dy = dy*(0.5-_randomizer.NextDouble());

			_target_position.X = (_target_position.X+(int)Math.Round(dx));
			_target_position.Y = (_target_position.Y+(int)Math.Round(dy));
  
			int new_x_position;
			int new_y_position;

			new_x_position = (int)(position.X*its_memory+_target_position.X*(1-its_memory));
			new_y_position = (int)(position.Y*its_memory+_target_position.Y*(1-its_memory));


			// The jitter falls in [-5,5) per axis, and the int cast truncates it to -4..4 pixels.
			dx = _randomizer.NextDouble()-0.5;
			dy = _randomizer.NextDouble()-0.5;
			
			dx = dx*10;
			dy = dy*10;

			new_x_position = new_x_position+(int)dx;
			new_y_position= new_y_position+(int)dy;
			


			if(new_x_position>this.Width-_alienbuffer.Width)
				new_x_position = this.Width-_alienbuffer.Width;
			if(new_x_position<0)
				new_x_position = 0;
			
			if(new_y_position>this.Height-_alienbuffer.Height)
				new_y_position = this.Height-_alienbuffer.Height;
			if(new_y_position<56)
				new_y_position = 56;

			_lastpos = new Rectangle(position,_alienbuffer.Size);
			_alien.Position = new Point(new_x_position,new_y_position);
			Rectangle R = new Rectangle(position.X-15,position.Y-15,_alienbuffer.Width+30,_alienbuffer.Height+30);
			Invalidate(R);
		}

		private void _gameTimer_Tick(object sender, System.EventArgs e)
		{
			game_loop();
		}

		/// <summary>
		/// While an explosion runs, each tick only advances the frame and returns, so the
		/// countdown, movement and hit tests pause. A finished explosion is replaced at the start
		/// of the next tick.
		/// </summary>
		private void game_loop()
		{
			if(_dead_alien)
				NewAlien();
			if(!_explode)
			{

				check_alien();
			}
			else
			{
				_update_explosion = true;
				// Sized from the 120x120 alien image, which matches the explosion's drawn size
				// better than the buffer does.
				Rectangle R = new Rectangle(_alien.Position.X-15,_alien.Position.Y-5,_alien.Image.Width+30,_alien.Image.Height+30);
				Invalidate(R);
				return;
			}

			// Rounds the remaining time up. For example, age 3.2 gives 10-3.2=6.8, which becomes
			// 7. The form is updated only when the whole-second value changes.
			int its_actual_time = (int)Math.Ceiling(_maxage-_alien.Age());
			if(its_actual_time!=_time_left)
			{
				_time_left = its_actual_time;
				((Form1)this.Parent).UpdateTime(_time_left);
			}

			// A timeout uses up an alien without adding to the score. A late tick can skip past 0,
			// so any value at or below 0 counts.
			if(_time_left <= 0)
			{
				_headcount--;
				((Form1)this.Parent).UpdateScore(_score,10-_headcount);
				NewAlien();
				this.Refresh();
			}
			else
				move_alien();

			// A kill lowers _headcount inside Paint, so a round ended by a kill is noticed on a
			// later tick, after NewAlien has already placed another alien.
			if(_headcount==0)
			{
				_gameTimer.Stop();
				_mode = DISPLAYMODE.LAST_GAME_STATS;
				this.Refresh();
			}
		}

		private void show_directions(Graphics g)
		{
			g.Clear(Color.Black);
			Font f = new Font("Times New Roman",16);
			SolidBrush sb = new SolidBrush(Color.Yellow);
			String strchrs = "Please Press The Spacebar\r\nTo Start The Game";

			g.DrawString(strchrs,f,sb,Width/3-40,Height/3-30);
			f.Dispose();
			sb.Dispose();
		}


		public enum DIFFICULTY{EASY,MEDIUM,HARD};

		public enum DISPLAYMODE{LAST_GAME_STATS,PLAY_GAME,PREPARE_FOR_GAME,DIRECTIONS};

		/// <summary>
		/// These are the Win32 flag values passed straight to PlaySound.
		/// </summary>
		[Flags]
			public enum SoundFlags : int
		{
			SND_SYNC = 0x0000,
			SND_ASYNC = 0x0001,
			SND_NODEFAULT = 0x0002,
			SND_MEMORY = 0x0004,
			SND_LOOP = 0x0008,
			SND_NOSTOP = 0x0010,
			SND_NOWAIT = 0x00002000,
			SND_ALIAS = 0x00010000,
			SND_ALIAS_ID = 0x00110000,
			SND_FILENAME = 0x00020000,
			SND_RESOURCE = 0x00040004
		}


		/// <summary>
		/// The total is fixed at 10. The average is shown only when something was hit, which avoids
		/// dividing by zero, and it is rounded to two decimals.
		/// </summary>
		private void show_stats(Graphics g)
		{
			g.Clear(Color.Black);
			Font f = new Font("Times New Roman",16);
			SolidBrush sb = new SolidBrush(Color.Yellow);
			String strchrs;

			strchrs = "You Hit "+_score.ToString()+" out of 10 Aliens";
			g.DrawString(strchrs,f,sb,Width/3-40,Height/4-20);
			
			if(_killtimes.Count>0)
			{
				double AVG = 0;
				for(int i=0;i<_killtimes.Count;i++)
				{
					AVG = AVG +(double)_killtimes[i];
				}
				AVG = AVG/_killtimes.Count;

				AVG = Math.Round(AVG,2);
				strchrs= "In an average time of "+AVG.ToString()+" seconds";
				g.DrawString(strchrs,f,sb,Width/3-40,Height/2-20);
			}
			strchrs = "Please Press The Spacebar To Play Again";
			g.DrawString(strchrs,f,sb,Width/3-40,3*Height/4-20);
			f.Dispose();
			sb.Dispose();
		}

		private void DisplayPanel_Resize(object sender, EventArgs e)
		{
			// Minimizing can make a dimension zero, and a zero-sized Bitmap cannot be created, so
			// the old buffer is kept in that case.
			if(this.Width!=0 && this.Height!=0)
			{
				_back_buffer.Dispose();
				_back_buffer = new Bitmap(this.Width,this.Height);
			}
			this.Refresh();
		}
	}
}
