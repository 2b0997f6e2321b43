/*
 * Exercises the paint program end to end. Each test shows a fresh MainForm, toggles drawing with
 * the space key, moves the pointer over the PaintPanel and inspects both the panel's stroke list
 * and its rendered pixels. Printing is checked through a PDF file that appears under the home
 * folder, which is read back with pdftotext and pdftoppm. The Help items are checked through the
 * dialog they open or the viewer process they start.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmetro.JalbeLia.EagleEyesPaint;
using Xunit;

namespace Eagle.Tests
{
    public class EaglePaintTests : IDisposable
    {
        readonly MainForm form;
        readonly PaintPanel panel;

        public EaglePaintTests()
        {
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            form = new MainForm();
            form.Show();
            panel = form.Controls.OfType<PaintPanel>().Single();
            Ui.Pump();
        }

        public void Dispose()
        {
            // Quit disposes the form during a test, so it is disposed here only if still alive.
            if (!form.IsDisposed) form.Dispose();
        }

        Bitmap Picture() { return Ui.Picture(panel); }

        /// <summary>
        /// Full alpha is required, so transparent pixels never count as dark.
        /// </summary>
        static bool Dark(Color c) { return c.A == 255 && c.R < 80 && c.G < 80 && c.B < 80; }
        static bool Light(Color c) { return c.R > 180 && c.G > 180 && c.B > 180; }

        /// <summary>
        /// DrawData holds one ArrayList per stroke, and each element is a PaintPanel.DrawInfo.
        /// </summary>
        ArrayList Stroke(int index) { return (ArrayList)panel.DrawData[index]; }

        void Draw(int x, int y, int steps)
        {
            // Each step moves 10 px right, so 3 steps from x 100 visit 100, 110 and 120.
            for (int i = 0; i < steps; i++) Ui.Move(panel, x + 10 * i, y);
        }

        [Fact]
        public void Start_ShowsMenusStatusDirectionsAndIcon()
        {
            Assert.Equal(new[] { "File", "Edit", "Drawing Mode", "Background Color", "Help" },
                form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray());
            Assert.Equal("Hit Spacebar To Start Drawing", form.Controls.OfType<StatusBar>().Single().Text);
            Assert.True(Ui.Count(Picture(), Dark) > 50);
            // The icon is read from the embedded resource and compared with the form's icon at one
            // pixel.
            var icon = new Icon(typeof(MainForm).Assembly.GetManifestResourceStream("Ixmetro.JalbeLia.EagleEyesPaint.App.ico"));
            Assert.Equal(icon.ToBitmap().GetPixel(8, 8), form.Icon.ToBitmap().GetPixel(8, 8));

            // Minimized, the form lays its docked panel out at zero size; restored, it paints again.
            panel.Height = 0;
            form.PerformLayout();
            Assert.True(Ui.Count(Picture(), Dark) > 50);
        }

        [Fact]
        public void Space_TogglesDrawing_AndEachStartBeginsANewStroke()
        {
            var status = form.Controls.OfType<StatusBar>().Single();
            // A move before the first space records nothing.
            Ui.Move(panel, 100, 100);
            Assert.Empty(panel.DrawData);

            Ui.Key(form, ' ');
            // After a toggle the status text begins with "Please", unlike the text at startup.
            Assert.Equal("Please Hit Spacebar To Stop Drawing", status.Text);
            Draw(100, 100, 5);
            Assert.Equal(5, Stroke(0).Count);
            Assert.True(Ui.Count(Picture(), c => !Light(c)) > 50);

            Ui.Key(form, ' ');
            Assert.Equal("Please Hit Spacebar To Start Drawing", status.Text);
            Draw(100, 200, 3);
            // While drawing is stopped, moves add no marks to the first stroke.
            Assert.Equal(5, Stroke(0).Count);

            Ui.Key(form, ' ');
            Draw(100, 200, 3);
            // Restarting opens a second stroke instead of extending the first.
            Assert.Equal(2, panel.DrawData.Count);
            Assert.Equal(3, Stroke(1).Count);
        }

        [Fact]
        public void DrawingMode_ShapeItems_ChangeTheNextMark_AndOneStaysChecked()
        {
            string[] items = { "Square", "Circle", "Stars" };
            PaintPanel.Shapes[] shapes = { PaintPanel.Shapes.SQUARE, PaintPanel.Shapes.CIRCLE, PaintPanel.Shapes.STAR };
            Ui.Key(form, ' ');
            // The order 1, 2, 0 makes each click change the shape from the one before.
            foreach (int i in new[] { 1, 2, 0 })
            {
                Ui.Menu(form, "Drawing Mode", items[i]).PerformClick();
                Assert.Equal(items.Select((t, k) => k == i).ToArray(),
                    items.Select(t => Ui.Menu(form, "Drawing Mode", t).Checked).ToArray());
                Ui.Move(panel, 200, 200);
                // The shape is read from the newest mark of the first stroke.
                Assert.Equal(shapes[i], ((PaintPanel.DrawInfo)Stroke(0)[Stroke(0).Count - 1]).Shape);
            }
        }

        [Fact]
        public void DrawingMode_RedWhiteAndBlue_CyclesTheColours()
        {
            Ui.Menu(form, "Drawing Mode", "Red White and Blue").PerformClick();
            Assert.False(Ui.Menu(form, "Drawing Mode", "Random Colors").Checked);
            Ui.Key(form, ' ');
            Draw(100, 100, 4);
            // Four marks cycle through red, white and blue, then back to red.
            Assert.Equal(new[] { Color.Red, Color.White, Color.Blue, Color.Red },
                Stroke(0).Cast<PaintPanel.DrawInfo>().Select(d => d.DrawColor).ToArray());

            Ui.Menu(form, "Drawing Mode", "Random Colors").PerformClick();
            Assert.False(Ui.Menu(form, "Drawing Mode", "Red White and Blue").Checked);
            Draw(100, 150, 6);
            // The marks after the first four must not all share one colour.
            Assert.True(Stroke(0).Cast<PaintPanel.DrawInfo>().Skip(4).Select(d => d.DrawColor).Distinct().Count() > 1);
        }

        [Fact]
        public void BackgroundBlack_DrawsWhiteDirections()
        {
            Ui.Menu(form, "Background Color", "Black").PerformClick();
            Assert.Equal(Color.Black.ToArgb(), panel.BackColor.ToArgb());
            Assert.True(Ui.Menu(form, "Background Color", "Black").Checked);
            Assert.False(Ui.Menu(form, "Background Color", "White").Checked);
            Bitmap picture = Picture();
            Assert.True(Ui.Count(picture, Light) > 50);
            // On black, dark pixels must outnumber the light directions text.
            Assert.True(Ui.Count(picture, Dark) > Ui.Count(picture, Light));

            Ui.Menu(form, "Background Color", "White").PerformClick();
            Assert.Equal(Color.White.ToArgb(), panel.BackColor.ToArgb());
        }

        [Fact]
        public void Clear_EmptiesTheDrawing_AndShowsTheDirectionsAgain()
        {
            Ui.Menu(form, "Drawing Mode", "Red White and Blue").PerformClick();
            Ui.Key(form, ' ');
            Draw(100, 100, 5);
            // Red, white and blue marks on the default background leave no dark pixels, so the
            // directions are not shown while drawing.
            Assert.Equal(0, Ui.Count(Picture(), Dark));
            Ui.Menu(form, "Edit", "Clear").PerformClick();
            Assert.Empty(panel.DrawData);
            Assert.True(Ui.Count(Picture(), Dark) > 50);
        }

        static string PrintedFolder()
        {
            // Folder taken from the HOME variable, where the tests expect the printed PDF to land.
            return Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
        }

        static string WaitForPrintedPdf(DateTime since)
        {
            // Up to 200 polls of 100 ms, about twenty seconds; the extra 500 ms pump after a find
            // gives the file time to finish writing.
            for (int i = 0; i < 200; i++)
            {
                if (Directory.Exists(PrintedFolder()))
                {
                    string pdf = Directory.GetFiles(PrintedFolder(), "*.pdf")
                        .Where(f => File.GetLastWriteTime(f) >= since).FirstOrDefault();
                    if (pdf != null) { Ui.Pump(500); return pdf; }
                }
                Ui.Pump(100);
            }
            return null;
        }

        static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                // Output is read to the end before waiting, so a full pipe cannot block the child
                // while the parent waits for it.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void Print_AsksForTheDedication_ThenPrintsTheDrawingWithIt()
        {
            form.Dedication = "Old words";
            Ui.Menu(form, "Drawing Mode", "Red White and Blue").PerformClick();
            Ui.Key(form, ' ');
            Draw(50, 100, 30);
            // One second back, so a file stamped within the same second as the print still
            // matches.
            DateTime since = DateTime.Now.AddSeconds(-1);

            string prefilled = null;
            var dialogs = Ui.Dialogs(() => Ui.Menu(form, "File", "Print").PerformClick(), dialog =>
            {
                // The dedication dialog is recognised by type; the test confirms every other
                // dialog with OK and expects exactly one more.
                if (dialog is PrintDedicationForm)
                {
                    TextBox box = Ui.All(dialog).OfType<TextBox>().Single();
                    prefilled = box.Text;
                    box.Text = "For Grandma\nLove Sam";
                }
                Ui.Button(dialog, "OK").PerformClick();
            });

            Assert.Equal(2, dialogs.Count);
            Assert.Equal("Old words", prefilled);
            Assert.Equal("For Grandma\nLove Sam", form.Dedication);
            string pdf = WaitForPrintedPdf(since);
            Assert.NotNull(pdf);
            string text = Run("pdftotext", "\"" + pdf + "\" -");
            Assert.Contains("For Grandma", text);
            Assert.Contains("Love Sam", text);
            string png = Path.Combine(Path.GetTempPath(), "eaglepaint-print");
            // The page is rendered at 30 dpi to one PNG; pdftoppm adds the .png extension, so the
            // file is opened as png + ".png".
            Run("pdftoppm", "-png -r 30 -singlefile \"" + pdf + "\" \"" + png + "\"");
            using (var page = new Bitmap(png + ".png"))
                Assert.True(Ui.Count(page, c => c.R > 200 && c.G < 60 && c.B < 60) > 5);
        }

        [Fact]
        public void Print_Cancel_PrintsNothing_AndKeepsTheOldDedication()
        {
            form.Dedication = "Old words";
            var dialogs = Ui.Dialogs(() => Ui.Menu(form, "File", "Print").PerformClick(), dialog =>
            {
                Ui.All(dialog).OfType<TextBox>().Single().Text = "New words";
                Ui.Button(dialog, "Cancel").PerformClick();
            });

            // Cancel ends it after the dedication dialog, so no second dialog appears.
            Assert.Single(dialogs);
            Assert.Equal("Old words", form.Dedication);
        }

        [Fact]
        public void About_ShowsTheIcon_AndCloses()
        {
            var dialogs = Ui.Dialogs(() => Ui.Menu(form, "Help", "About EaglePaint").PerformClick(), dialog =>
            {
                Assert.NotNull(Ui.All(dialog).OfType<PictureBox>().Single().Image);
                Assert.Contains(Ui.All(dialog).OfType<Label>(), l => l.Text.Contains("EaglePaint"));
                Ui.Button(dialog, "OK").PerformClick();
            });
            Assert.IsType<AboutBox>(Assert.Single(dialogs));
            // After OK the box must be closed, either disposed or hidden.
            Assert.True(dialogs[0].IsDisposed || !dialogs[0].Visible);
        }

        static Process[] ManualViewers()
        {
            return Process.GetProcesses().Where(p =>
            {
                // Each process's command line is read from /proc; processes that end or cannot be
                // read are skipped.
                try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains("EaglePaintManual.pdf"); }
                catch { return false; }
            }).ToArray();
        }

        [Fact]
        public void Manual_OpensThePdfWithTheDesktopsProgram()
        {
            Ui.Menu(form, "Help", "Manual").PerformClick();
            Process[] viewers = new Process[0];
            // Up to 100 polls of 100 ms for a viewer to appear; any found are killed so they do
            // not outlive the test.
            for (int i = 0; i < 100 && viewers.Length == 0; i++) { Ui.Pump(100); viewers = ManualViewers(); }
            Assert.NotEmpty(viewers);
            foreach (Process p in viewers) p.Kill();
        }

        [Fact]
        public void Quit_ClosesTheProgram()
        {
            Ui.Menu(form, "File", "Quit").PerformClick();
            // Quit must dispose the form, not merely hide it.
            Assert.True(form.IsDisposed);
        }
    }
}
