namespace Ixmetro.JalbeLia.EagleEyesPaint {
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

/// <summary>
/// An implementation of a Panel class for EagleEyes drawing
/// </summary>
public class PaintPanel : Panel {
    public static int CX_SCREEN=0;
    public static int CY_SCREEN=1;
    private Bitmap localBitmap;
    [DllImport("user32.dll")]
    private static extern int GetSystemMetrics(int id);
    /// <summary>
    /// for quick key identification, we have defined some consts for drawing shapes
    /// </summary>
    public enum Shapes {SQUARE,CIRCLE,STAR};
    /// <summary>
    /// for quick key identification, we have defined some consts for drawing colors
    /// </summary>
    public enum Colors {RANDOM,RWB,RANDOMFREAKY};
    private Shapes _shape;
    private Colors _color;
    private int _X_Res,_Y_Res;
    /// <summary>
    /// DrawInfo is a simple public class used to hold pertinent information about the shapes
    /// that are being drawn
    /// </summary>
    public class DrawInfo {
        private Point _p;
        private Shapes _shape;
        private Color _color;
        /// <summary>
        /// Constructs a DrawInfo object with the point, shape and color set to the default
        /// </summary>
        public DrawInfo(){}
        /// <summary>
        /// Constructs a DrawInfo object with the point, shape and color properties initialized
        /// </summary>
        /// <param name="p">Point that the object should use for the Point member</param>
        /// <param name="shp">The shape that should be drawn</param>
        /// <param name="c">The color that should be used for the brush</param>
        public DrawInfo(Point p,Shapes shp, Color c){
            _p=p;
            _shape=shp;
            _color=c;
        }
        /////////////////////////////////
        //#region Accessors and Mutators
        /////////////////////////////////
        /// <summary>
        /// The point to use when drawing the shape
        /// </summary>
        public Point P {
            get {return _p;}
            set {_p=value;}
        }
        /// <summary>
        /// The shape to use when drawing
        /// </summary>
        public Shapes Shape {
            get {return _shape;}
            set {_shape=value;}
        }
        /// <summary>
        /// The color to use when creating the brush
        /// </summary>
        public Color DrawColor {
            get {return _color;}
            set {_color=value;}
        }
        //#endregion
    }

    /////////////////////////////////
    //#region Click Event Handling
    /////////////////////////////////
    public delegate void MouseEventHandler(object sender,MouseEventArgs e);
    public event MouseEventHandler mouseEvent;
    protected virtual void OnmouseEvent(MouseEventArgs e){
        if (mouseEvent != null) {
            mouseEvent(this,e);
        }
    }
    //#endregion

    public ArrayList DrawData
    {
        get{ return _DrawInfoArrays; }
        set{ _DrawInfoArrays = value; }
    }
    /////////////////////////////////
    //#region Private Members
    /////////////////////////////////
    private PointF[] _star;
    private Pen _pen = new Pen(Color.Black, 1F);
    private SolidBrush _brush = new SolidBrush(Color.Black);
    private double [] _star_angles =
    {
         0.0, 72.0,-72.0,
         0.0,-144.0,-72.0,
         144.0,-144.0, 72.0,
        144.0
    };
    private bool _enabled;
    private System.Random _randomizer;
    private ArrayList _DrawInfoArrays;
    //#endregion

    /// <summary>
    /// This constructor creates a panel with some default properties
    /// </summary>
    public PaintPanel() {
        // Initialize private members
        _DrawInfoArrays = new ArrayList();
        // Set the base drawing mode, but we can change this in the instantiating program later
        this.SetStyle(ControlStyles.Opaque|ControlStyles.ResizeRedraw,true);
        // Set the default values
        EnableDrawing = false;
        // These setters call Refresh, which runs the paint handler, so localBitmap, created later
        // in this constructor, must exist before any paint actually happens.
        DrawShape = Shapes.SQUARE;
        DrawColor = Colors.RANDOM;

        // Wire the event handlers
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(PaintPanel_MouseMove);
        this.Paint += new PaintEventHandler(PaintPanel_Paint);

        // Initialize locals
        _randomizer = new Random();
        _star = new PointF[10];

        // Wire up resize handler, make sure our bitmap matches the client size
        this.Resize+=new EventHandler(PaintPanel_Resize);
        // The bitmap must match the client size; Resize replaces it whenever the size changes.
        localBitmap = new Bitmap(this.ClientRectangle.Width,this.ClientRectangle.Height);

        // Convert the star angles (in deg) to radians
        for( int i=0; i<_star_angles.Length; i++) _star_angles[i] *= 0.01745277777777778;
        // Screen width is read before compute_star because the star radius depends on it.
        _X_Res=GetSystemMetrics(CX_SCREEN);
        _Y_Res=GetSystemMetrics(CY_SCREEN);
        compute_star();

    }

    /// <summary>
    /// The star is built as a chain of ten edges of length r, each point being the previous point
    /// plus one step in the listed direction, so the outline is relative to the first point rather
    /// than centred on the origin.
    /// </summary>
    public void compute_star() {
        double r;
        if (_X_Res<=800) {
            r=16.0;
        } else {
            r=20.0;
        }
        // The loop writes _star[i] for every angle, so _star must have at least as many entries as
        // _star_angles.
        for (int i = 0; i < _star_angles.Length; i++) {
            _star[i].X = (float)(r * Math.Cos(_star_angles[i]));
            _star[i].Y = (float)(r * Math.Sin(_star_angles[i]));
            if (i > 0) {
                _star[i].X += (_star[i-1].X);
                _star[i].Y += (_star[i-1].Y);
            }
        }

    }

    /////////////////////////////////
    //#region Accessors and Mutators
    /////////////////////////////////
    public Shapes DrawShape {
        get {return _shape;}
        set {
            _shape=value;
            this.Refresh();
        }
    }
    public Colors DrawColor {
        get {return _color;}
        set {
            _color=value;
            this.Refresh();
        }
    }
    public bool EnableDrawing {
        get {return _enabled;}
        set {
            _enabled=value;

            // If we're enabling drawing, switch to the special cursor (Cursors.Hand) and create a
            // new drawinfo array in the array list
            if (_enabled) {
                this.Cursor=System.Windows.Forms.Cursors.Hand;
                // Every enable starts a new stroke list, so separate strokes are not bridged
                // together when drawn.
                ArrayList array = new ArrayList();
                _DrawInfoArrays.Add(array);
                this.Refresh();
            } else {
                this.Cursor=System.Windows.Forms.Cursors.Default;
            }
        }
    }
    //#endregion

    public void ClearPoints() {
        // Each stroke list is emptied before the outer list, since DrawData exposes the same lists
        // to callers.
        foreach( ArrayList a in _DrawInfoArrays )
            a.Clear();

        //Clear the containing array list
        _DrawInfoArrays.Clear();

        //set the drawing flag to false
        EnableDrawing = false;
        this.Refresh();
    }
    /////////////////////////////////
    //#region Event Handlers
    /////////////////////////////////
    /// <summary>
    /// Handler for the mouse move event, all of the drawing information is collated here
    /// </summary>
    private void PaintPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
        // Only do this if we're drawing
        if (EnableDrawing && _DrawInfoArrays.Count>0) {
            // Create a TEMPORARY DrawInfo object
            DrawInfo drawInfoPair = new DrawInfo();
            int r,g,b;

        // Depending on the color mode, use the right colors for the drawInfoPair
        if (DrawColor==Colors.RANDOM||DrawColor==Colors.RANDOMFREAKY) {
                // Next's upper bound is exclusive, so each channel falls in 0 to 254.
                r=_randomizer.Next(0,255);
                g=_randomizer.Next(0,255);
                b=_randomizer.Next(0,255);

                drawInfoPair.DrawColor=(Color.FromArgb(r,g,b));

        } else if (DrawColor==Colors.RWB) {
                // RWB colour depends only on how many marks the current stroke already holds, so a
                // stroke always cycles red, white, blue starting from red, e.g. the fourth mark
                // (count 3) is red again.
                switch(((ArrayList)_DrawInfoArrays[_DrawInfoArrays.Count-1]).Count%3) {
                   case 0:
                    drawInfoPair.DrawColor=(Color.Red);
                    break;
                   case 1:
                    drawInfoPair.DrawColor=(Color.White);
                    break;
                   case 2:
                    drawInfoPair.DrawColor=(Color.Blue);
                    break;
                }
        }

        // Ahh finally we can add in the point
            drawInfoPair.P = new Point(e.X,e.Y);

            // Add in the shape
            drawInfoPair.Shape=DrawShape;

            if (_DrawInfoArrays.Count>0) {
                ((ArrayList)_DrawInfoArrays[_DrawInfoArrays.Count-1]).Add(drawInfoPair);
            }

            // Paint time
            this.Refresh();

        }
    }

    /// <summary>
    /// <para>Event Handler for the paint event</para>
    /// <para>Redraws the panel with the appropriate shape and color</para>
    /// </summary>
    private void PaintPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
        Graphics g = e.Graphics;
        _pen.Color = Color.Tomato;
        _brush.Color = Color.PaleGreen;

        // All shapes are drawn to an off-screen bitmap and copied in one DrawImage call, which
        // together with the Opaque style avoids flicker from background erasing.
        Graphics dbG = System.Drawing.Graphics.FromImage(localBitmap);
        dbG.Clear(this.BackColor);

        // The directions show only when drawing is off and nothing has been drawn; after
        // ClearPoints both hold again.
        if (!EnableDrawing && _DrawInfoArrays.Count==0) {
            show_directions(dbG);
        }

        DrawShapes(dbG);
        dbG.Dispose();

        g.DrawImage(localBitmap,0,0);
    }
    //#endregion

    private void show_directions(Graphics g) {
        Font sysFont = new Font("Times New Roman", 16);
        SolidBrush sBrush;
        // On a black background the text is drawn white so it stays visible.
        if (BackColor==Color.Black) {
            sBrush = new SolidBrush(Color.White);
        } else {
            sBrush = new SolidBrush(Color.Black);
        }
        string directions = "Please Press The Spacebar\r\nTo Start Drawing";

        g.DrawString(directions, sysFont, sBrush, (this.Width/3)-40, (this.Height/3)-30);
        sysFont.Dispose();
        sBrush.Dispose();
    }

    public void DrawShapes(Graphics g) {
        int r,gr,b;
        //loop through the array list, because it simplifies lifts the pair arrays
        foreach( ArrayList a in _DrawInfoArrays ) {
        // An empty Point marks the start of a stroke, so get_polygon returns null and no bridge is
        // drawn from the previous stroke's last mark.
        Point oldPoint = new Point();
            //loop through each pair
            foreach (DrawInfo di in a) {

                // RANDOMFREAKY ignores the colour stored with each mark and picks a new one on
                // every repaint, so the whole drawing flickers with each Refresh.
                if (DrawColor==Colors.RANDOMFREAKY) {
                    r=_randomizer.Next(0,255);
                    gr=_randomizer.Next(0,255);
                    b=_randomizer.Next(0,255);
                    _brush.Color=Color.FromArgb(r,gr,b);
                } else {
                    _brush.Color=di.DrawColor;
                }
                int siz;
                // Mark size follows the primary screen width read once in the constructor, not the
                // panel size.
                if (_X_Res<=800) {
                    siz=25;
                } else {
                    siz=30;
                }
                switch (di.Shape) {
                    case Shapes.SQUARE:
                        // For squares a six-sided band joins the previous mark to this one so fast
                        // pointer moves still leave a solid trail; the band uses a fixed
                        // half-width of 15, not siz.
                        Point [] points=get_polygon(oldPoint,di.P);
                        if (points!=null) {
                            g.FillPolygon(_brush,points);
                        }
                        // The offset is fixed at 15 while siz is 25 or 30, so the square is not
                        // centred on the pointer unless siz is 30.
                        g.FillRectangle(_brush, di.P.X-15,di.P.Y-15, siz,siz );
                        break;
                    case Shapes.CIRCLE:
                        g.FillEllipse(_brush,di.P.X-15,di.P.Y-15,siz,siz);
                        break;
                    case Shapes.STAR:
                        Point [] star=new Point [_star.Length];

                        for (int i=0; i<star.Length; i++) {
                            // The -25 and +12 offsets place the star's first point relative to the
                            // pointer; the outline is not re-centred on di.P.
                            star[i].X = (int)_star[i].X+ di.P.X - 25;
                            star[i].Y = (int)_star[i].Y+ di.P.Y +12;
                        }

                        g.FillPolygon(_brush,star);
                        break;
                }
            //set the old point
            oldPoint=di.P;
            }
        }

    }

    private Point[] get_polygon(Point p1,Point p2) {
        // A mark exactly at client (0,0) is also empty, so no bridge is drawn from it.
        if (p1.IsEmpty) {
            return null;
        }
        Point[] points=new Point[6];
        if (p1.X<p2.X) {
            // We move from left to right
            if (p1.Y>p2.Y) {
                //We move up from the previous
                points[0].X = p1.X-15;
                points[0].Y = p1.Y-15;
                points[1].X = p1.X-15;
                points[1].Y = p1.Y+15;
                points[2].X = p1.X+15;
                points[2].Y = p1.Y+15;
                points[3].X = p2.X+15;
                points[3].Y = p2.Y+15;
                points[4].X = p2.X-15;
                points[4].Y = p2.Y+15;
                points[5].X = p2.X-15;
                points[5].Y = p2.Y-15;
            } else {
                // We move down
                points[0].X = p1.X-15;
                points[0].Y = p1.Y+15;
                points[1].X = p1.X-15;
                points[1].Y = p1.Y-15;
                points[2].X = p1.X+15;
                points[2].Y = p1.Y-15;
                points[3].X = p2.X+15;
                points[3].Y = p2.Y-15;
                points[4].X = p2.X-15;
                points[4].Y = p2.Y-15;
                points[5].X = p2.X-15;
                points[5].Y = p2.Y+15;
            }

            } else {
// Right to left
            if (p1.Y>p2.Y) {
                //We move up from the previous
                points[0].X = p1.X-15;
                points[0].Y = p1.Y+15;
                points[1].X = p1.X+15;
                points[1].Y = p1.Y+15;
                points[2].X = p1.X+15;
                points[2].Y = p1.Y-15;
                points[3].X = p2.X+15;
                points[3].Y = p2.Y-15;
                points[4].X = p2.X+15;
                points[4].Y = p2.Y+15;
                points[5].X = p2.X-15;
                points[5].Y = p2.Y+15;
            } else {
                // We move down
                points[0].X = p1.X-15;
                points[0].Y = p1.Y-15;
                points[1].X = p1.X+15;
                points[1].Y = p1.Y-15;
                points[2].X = p1.X+15;
                points[2].Y = p1.Y+15;
                points[3].X = p2.X+15;
                points[3].Y = p2.Y+15;
                points[4].X = p2.X+15;
                points[4].Y = p2.Y-15;
                points[5].X = p2.X-15;
                points[5].Y = p2.Y-15;
            }

        }
        return points;
    }

    private void PaintPanel_Resize(object sender, System.EventArgs e) {
        // set the bitmap size
        // (a) free our bitmap
        // (b) create a new bitmap of the correct client size, at least 1x1, since a zero-sized
        //     Bitmap throws and a minimized form lays the panel out at zero size
        localBitmap.Dispose();
        localBitmap = null;
        localBitmap = new Bitmap(Math.Max(1, this.ClientRectangle.Width), Math.Max(1, this.ClientRectangle.Height));

    }
   }
}
