/*
 * Drives the game form end to end. Each test builds and shows a fresh Form1 from the assembly's
 * folder, then sends keys, pointer moves and menu clicks and checks the status bar text and the
 * panel's rendered pixels. Aliens are located by colour with Find, and the Wait helpers poll in
 * short steps so timer-driven changes have time to happen. Dispose ends any round before the form
 * goes away.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ixmetro.JalbeLia.EagleAliens;
using Xunit;

namespace Eagle.Tests
{
    public class EagleAliensTests : IDisposable
    {
        /// <summary>
        /// The exact colour the built-in alien is expected in; Find matches it pixel for pixel.
        /// </summary>
        static readonly Color AlienColor = Color.FromArgb(0x30, 0xC0, 0x30);
        readonly Form1 form;
        readonly DisplayPanel panel;
        readonly StatusBar status;

        public EagleAliensTests()
        {
            // Relative paths resolve against the game assembly's folder while the test runs.
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
            form = new Form1();
            form.Show();
            // The panel and the status bar are found by type among the form's direct children;
            // Single fails unless there is exactly one of each.
            panel = form.Controls.OfType<DisplayPanel>().Single();
            status = form.Controls.OfType<StatusBar>().Single();
            Ui.Pump();
        }

        public void Dispose()
        {
            // Directions stops the game timer, which would otherwise outlive the form.
            Ui.Menu(form, "Game", "Directions").PerformClick();
            form.Dispose();
        }

        string Score { get { return status.Panels[0].Text; } }
        string TimeLeft { get { return status.Panels[1].Text; } }

        /// <summary>
        /// Uses thresholds rather than one exact colour, so any strongly yellow pixel counts.
        /// </summary>
        static bool Yellow(Color c) { return c.R > 200 && c.G > 200 && c.B < 80; }

        /// <summary>Where the picture shows the given colour, or an empty rectangle.</summary>
        Rectangle Find(Color color)
        {
            // Bounding box of every exactly matching pixel; right stays -1 when nothing matches.
            // Example: matches in columns 10 to 129 give left 10 and right 130, a width of 120.
            Bitmap picture = Ui.Picture(panel);
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int x = 0; x < picture.Width; x++)
                for (int y = 0; y < picture.Height; y++)
                    if (picture.GetPixel(x, y).ToArgb() == color.ToArgb())
                    {
                        left = Math.Min(left, x); top = Math.Min(top, y);
                        right = Math.Max(right, x); bottom = Math.Max(bottom, y);
                    }
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        Rectangle WaitForAlien(Color color)
        {
            Rectangle alien = Rectangle.Empty;
            // At most 40 polls of 50 ms, about two seconds, before giving up with an empty
            // rectangle.
            for (int i = 0; i < 40 && alien.IsEmpty; i++) { Ui.Pump(50); alien = Find(color); }
            return alien;
        }

        bool WaitFor(Func<bool> condition, int milliseconds)
        {
            // The condition runs once more after the loop, so a change that lands on the last pump
            // still counts; callers may rely on it running repeatedly.
            for (int waited = 0; waited < milliseconds && !condition(); waited += 50) Ui.Pump(50);
            return condition();
        }

        /// <summary>Moves the pointer onto the alien and off again to the top strip, where no alien goes.</summary>
        void Hit(Rectangle alien)
        {
            Ui.Move(panel, alien.X + alien.Width / 2, alien.Y + alien.Height / 2);
            Ui.Move(panel, 5, 5);
        }

        [Fact]
        public void Start_ShowsDirectionsOnBlack_ScoreAndTime_AndTheCrosshairFollowsThePointer()
        {
            Assert.Equal("Score: 0 of 0", Score);
            // Ten seconds is the limit before any change.
            Assert.Equal("Time Left: 10", TimeLeft);
            Bitmap picture = Ui.Picture(panel);
            Assert.True(Ui.Count(picture, Yellow) > 50);
            Assert.True(Ui.Count(picture, c => c.ToArgb() == Color.Black.ToArgb()) > picture.Width * picture.Height / 5);

            Ui.Move(panel, 300, 300);
            Rectangle crosshair = Find(Color.Lime);
            Assert.True(crosshair.Contains(300, 300));
            // The panel's bottom meets the status bar's top, so the panel fills only the space
            // above it.
            Assert.Equal(panel.ClientRectangle.Bottom, status.Top);
        }

        [Fact]
        public void Space_PlaysARoundOfTenAliens_HitsAndTimeOuts_ThenTheStats()
        {
            // A two-second limit lets the aliens that are not hit time out within the three-second
            // wait below.
            panel.MaxAge = 2;
            Ui.Key(form, ' ');
            var timesShown = new System.Collections.Generic.HashSet<string>();
            for (int alien = 0; alien < 10; alien++)
            {
                Rectangle shown = WaitForAlien(AlienColor);
                Assert.False(shown.IsEmpty);
                string before = Score;
                // The first seven aliens are hit and the last three left to time out; for alien
                // index 8 the expected text is "Score: 7 of 9".
                if (alien < 7) Hit(shown);
                // The condition also records every time text seen while waiting, so the countdown
                // can be checked afterwards.
                Assert.True(WaitFor(() => { timesShown.Add(TimeLeft); return Score != before; }, 3000));
                Assert.Equal(string.Format("Score: {0} of {1}", Math.Min(alien + 1, 7), alien + 1), Score);
            }
            Ui.Pump(200);
            Assert.Contains("Time Left: 1", timesShown);
            Assert.True(Find(AlienColor).IsEmpty);
            // After ten aliens none is left, and the yellow count must exceed 100, more than the
            // 50 used for the directions.
            Assert.True(Ui.Count(Ui.Picture(panel), Yellow) > 100);

            Ui.Key(form, ' ');
            Assert.Equal("Score: 0 of 0", Score);
            Assert.False(WaitForAlien(AlienColor).IsEmpty);
        }

        [Fact]
        public void Difficulty_SetsTheAlienSize_AndHowItMoves()
        {
            string[] items = { "Easy", "Medium", "Hard" };
            // Expected alien widths in pixels for Easy, Medium and Hard.
            int[] sizes = { 120, 100, 70 };
            for (int i = 0; i < 3; i++)
            {
                Ui.Menu(form, "Difficulty", items[i]).PerformClick();
                // Only the clicked item may be checked: for Medium the expected pattern is false,
                // true, false.
                Assert.Equal(items.Select((t, k) => k == i).ToArray(),
                    items.Select(t => Ui.Menu(form, "Difficulty", t).Checked).ToArray());
                Ui.Key(form, ' ');
                Rectangle first = WaitForAlien(AlienColor);
                Assert.Equal(sizes[i], first.Width);
                Ui.Pump(1000);
                Rectangle later = Find(AlienColor);
                // An Easy alien must stay put for a second and a Hard one must move; Medium's
                // motion is not checked.
                if (i == 0) Assert.Equal(first, later);
                if (i == 2) Assert.NotEqual(first.Location, later.Location);
            }
        }

        [Fact]
        public void TimeLimit_SetsTheSecondsEachAlienLives()
        {
            Ui.Dialogs(() => Ui.Menu(form, "Game", "Time Limit...").PerformClick(), dialog =>
            {
                Ui.All(dialog).OfType<TextBox>().Single().Text = "3";
                Ui.Button(dialog, "OK").PerformClick();
            });
            Assert.Equal(3, panel.MaxAge);
            Ui.Key(form, ' ');
            Assert.True(WaitFor(() => TimeLeft == "Time Left: 3", 1000));
        }

        [Fact]
        public void TimeLimit_NotAnInteger_IsRefusedAndTheDialogStays_CancelKeepsTheOldValue()
        {
            Form messagebox = null;
            bool stayed = false;
            var dialogs = Ui.Dialogs(() => Ui.Menu(form, "Game", "Time Limit...").PerformClick(), dialog =>
            {
                // Any dialog without a TimeEntryPanel is taken as the refusal message and closed
                // with OK.
                if (!Ui.All(dialog).OfType<TimeEntryPanel>().Any())
                {
                    messagebox = dialog;
                    Ui.Button(dialog, "OK").PerformClick();
                    return;
                }
                Ui.All(dialog).OfType<TextBox>().Single().Text = "ten";
                Ui.Button(dialog, "OK").PerformClick();
                // Read after OK with bad text: the time dialog must still be open.
                stayed = dialog.Visible;
                Ui.Button(dialog, "Cancel").PerformClick();
            });
            Assert.NotNull(messagebox);
            Assert.True(stayed);
            Assert.Equal(2, dialogs.Count);
            Assert.Equal(10, panel.MaxAge);
        }

        [Fact]
        public void Alien_LoadFromFile_ThenRestoreTheBuiltInOne()
        {
            string file = Path.Combine(Path.GetTempPath(), "eaglealiens-magenta.png");
            // A solid 120 by 120 magenta image is written to the temp folder, so the loaded alien
            // can be told apart by colour.
            using (var image = new Bitmap(120, 120))
            {
                using (Graphics g = Graphics.FromImage(image)) g.Clear(Color.Magenta);
                image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            Ui.Dialogs(() => Ui.Menu(form, "Alien", "Load Alien From File...").PerformClick(), dialog =>
            {
                // The path is typed into the file dialog's editable combo box, and Open confirms
                // it.
                Ui.All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                Ui.Button(dialog, "Open").PerformClick();
            });
            Ui.Key(form, ' ');
            Assert.Equal(120, WaitForAlien(Color.Magenta).Width);

            Ui.Menu(form, "Alien", "Restore Default Alien").PerformClick();
            Ui.Pump(200);
            Assert.True(Find(Color.Magenta).IsEmpty);
            // After restoring, the built-in alien is back at the Easy width of 120.
            Assert.Equal(120, Find(AlienColor).Width);
        }

        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);
        [DllImport("libc")] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);

        /// <summary>What native code writes to standard error while action runs.</summary>
        static string NativeStandardError(Action action)
        {
            string file = Path.GetTempFileName();
            // Standard error, descriptor 2, is saved with dup and pointed at a temp file; the
            // newly opened descriptor is closed once duplicated, since descriptor 2 keeps the file
            // open.
            int saved = dup(2), target = open(file, 1);
            dup2(target, 2);
            close(target);
            try { action(); }
            finally { dup2(saved, 2); close(saved); }
            return File.ReadAllText(file);
        }

        string HitOneAlien()
        {
            // Starts a round, hits the first alien and waits for "Score: 1 of 1", capturing native
            // standard error throughout.
            return NativeStandardError(() =>
            {
                Ui.Key(form, ' ');
                Hit(WaitForAlien(AlienColor));
                Assert.True(WaitFor(() => Score == "Score: 1 of 1", 2000));
            });
        }

        [Fact]
        public void Sound_PlaysTheExplosionOnAHit_OnlyWhenOn()
        {
            Assert.True(Ui.Menu(form, "Game", "Sound").Checked);
            // With sound on, a hit is expected to leave the explosion file's name in native
            // standard error.
            Assert.Contains("Explosion.wav", HitOneAlien());

            Ui.Menu(form, "Game", "Sound").PerformClick();
            Assert.False(Ui.Menu(form, "Game", "Sound").Checked);
            Assert.DoesNotContain("Explosion.wav", HitOneAlien());
        }

        [Fact]
        public void Directions_StopsTheRound_AndShowsTheDirections()
        {
            Ui.Key(form, ' ');
            Hit(WaitForAlien(AlienColor));
            Assert.True(WaitFor(() => Score == "Score: 1 of 1", 2000));
            Ui.Menu(form, "Game", "Directions").PerformClick();
            Ui.Pump(500);
            Assert.Equal("Score: 0 of 0", Score);
            Assert.Equal("Time Left: 10", TimeLeft);
            Assert.True(Find(AlienColor).IsEmpty);
            Assert.True(Ui.Count(Ui.Picture(panel), Yellow) > 50);
        }

        [Fact]
        public void AFastSweepAcrossTheAlien_CountsAsAHit()
        {
            Ui.Key(form, ' ');
            Rectangle alien = WaitForAlien(AlienColor);
            int y = alien.Y + alien.Height / 2;
            // Only two moves: from 40 px left of the alien (but not below x 0) to 40 px past its
            // right edge along its middle row. Neither position lies inside the alien, yet a hit
            // is expected.
            Ui.Move(panel, Math.Max(alien.X - 40, 0), y);
            Ui.Move(panel, alien.Right + 40, y);
            Assert.True(WaitFor(() => Score == "Score: 1 of 1", 2000));
        }
    }
}
