using System;
using System.Collections.Generic;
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
                    if (f.Modal && f.Visible && !seen.Contains(f)) { seen.Add(f); answer(f); }
            };
            timer.Start();
            try { action(); } finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }
    }
}
