using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Eagle.Tests
{
    /// <summary>Drives the programs' windows as a user would: events, menu clicks and modal dialogs.</summary>
    static class Ui
    {
        public static void Pump(int milliseconds = 100)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end);
        }

        /// <summary>Raises a control's event (OnKeyPress, OnMouseMove, ...) through its protected On method.</summary>
        public static void Raise(Control control, string method, EventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });
        }

        public static void Key(Control control, char key) { Raise(control, "OnKeyPress", new KeyPressEventArgs(key)); }

        public static void Move(Control control, int x, int y) { Raise(control, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }

        /// <summary>What the control shows, painted by its own paint handlers.</summary>
        public static Bitmap Picture(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        public static int Count(Bitmap bitmap, Func<Color, bool> match)
        {
            int n = 0;
            for (int x = 0; x < bitmap.Width; x += 2)
                for (int y = 0; y < bitmap.Height; y += 2)
                    if (match(bitmap.GetPixel(x, y))) n++;
            return n;
        }

        public static MenuItem Menu(Form form, string top, string item)
        {
            MenuItem parent = form.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == top);
            return parent.MenuItems.Cast<MenuItem>().Single(m => m.Text == item);
        }

        public static Button Button(Control parent, string text)
        {
            return All(parent).OfType<Button>().First(b => b.Text == text);
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        /// <summary>Runs action, handing each modal form it opens to answer, and returns those forms.</summary>
        public static List<Form> Dialogs(Action action, Action<Form> answer)
        {
            var seen = new List<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.Modal && f.Visible && !seen.Contains(f))
                    {
                        // Answered from the dialog's own loop, so that a dialog it opens in turn is seen too.
                        Form dialog = f;
                        seen.Add(dialog);
                        dialog.BeginInvoke((MethodInvoker)(() => answer(dialog)));
                    }
            };
            timer.Start();
            try { action(); } finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }
    }
}
