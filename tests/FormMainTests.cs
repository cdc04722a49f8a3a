/*
 * Runs the Norrotec program through its real entry point and checks the LED byte it sets over the
 * first I2C bus, the About dialog, and the error shown without a board. RunProgram arms a one-shot
 * Idle handler that drives the main window and a 200 ms timer that answers every other open form
 * and gives up after about ten seconds. The no-board run happens in a new application domain and
 * hands its message texts back through domain data.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Norrotec;
using Taldeto.IO.Platform;
using Xunit;

namespace Taldeto.Tests
{
    public class FormMainTests
    {
        const int ReadAddress = 0x79;
        const int WriteAddress = 0x78;

        /// <summary>
        /// Starts the program as its entry point does and runs drive on the window once it is idle;
        /// every other window (a dialog or message box) is handed to answer as it opens. Returns false
        /// when the program had to be ended after ten seconds.
        /// </summary>
        static bool RunProgram(Action<Form> drive, Action<Form> answer)
        {
            // An exception in a handler ends the message loop and reaches the test.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            int ticks = 0;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                // Removing the handler first makes drive run on the first idle only, not each time
                // the message queue empties.
                Application.Idle -= idle;
                drive(Application.OpenForms.OfType<FormMain>().Single());
            };
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The 51st tick, about 10.2 seconds in, throws; the exception leaves the entry
                    // point wrapped in TargetInvocationException, caught below to return false.
                    if (++ticks > 50)
                        throw new TimeoutException();
                    // ToList copies the open forms first, since answering a dialog by closing it
                    // changes Application.OpenForms.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => !(f is FormMain)).ToList())
                        answer(dialog);
                };
                timer.Start();
                if (drive != null)
                    Application.Idle += idle;
                try
                {
                    // Main's Application.Run runs on this thread, so Invoke returns only after the
                    // main window has closed.
                    typeof(FormMain).Assembly.EntryPoint.Invoke(null, null);
                }
                catch (TargetInvocationException e) when (e.InnerException is TimeoutException)
                {
                    return false;
                }
            }
            return true;
        }

        static void Fail(Form dialog)
        {
            dialog.Close();
            throw new Exception("Unexpected window: " + dialog.Text);
        }

        static byte Led()
        {
            return PlatformManager.Instance.I2c[0].Read(ReadAddress, 1)[0];
        }

        static void Choose(Form form, string button)
        {
            ((RadioButton)form.Controls.Find(button, true).Single()).PerformClick();
        }

        [Fact]
        public void LoadSwitchesTheLedOffAndTheButtonsSetItsColour()
        {
            // Seeding 0xA5 before start makes the first read show what loading the form changed.
            PlatformManager.Instance.I2c[0].Write(WriteAddress, new byte[] { 0xA5 });
            byte[] seen = new byte[4];
            bool pictureChanged = false;
            Assert.True(RunProgram(form =>
            {
                seen[0] = Led();
                PictureBox picture = (PictureBox)form.Controls.Find("PictureBoxLED", true).Single();
                System.Drawing.Image off = picture.Image;
                Choose(form, "RadioButtonRed");
                pictureChanged = picture.Image != off;
                seen[1] = Led();
                Choose(form, "RadioButtonAmber");
                seen[2] = Led();
                Choose(form, "RadioButtonGreen");
                seen[3] = Led();
                form.Close();
            }, Fail));

            // Expected bytes after load, then after red, amber and green in turn.
            Assert.Equal(new byte[] { 0xA7, 0xA6, 0xA4, 0xA5 }, seen);
            Assert.True(pictureChanged);
        }
    
        [Fact]
        public void AboutShowsTheVersionAndOkClosesIt()
        {
            string shown = null;
            Assert.True(RunProgram(form =>
            {
                ((MenuStrip)form.Controls.Find("MenuStrip", true).Single()).Items[0].PerformClick();
                form.Close();
            }, dialog =>
            {
                // Labels join in control order, product name then version, as AboutBox's
                // InitializeComponent adds them.
                shown = string.Join("|", dialog.Controls.OfType<Label>().Select(label => label.Text));
                dialog.Controls.OfType<Button>().Single(button => button.Text == "OK").PerformClick();
            }));

            Assert.Equal("Sample Taldeto I2C-LED|Version " + typeof(FormMain).Assembly.GetName().Version, shown);
        }

        [Fact]
        public void WithoutABoardOneErrorIsShownAndTheWindowCloses()
        {
            // Exactly one message box is expected; if the main window stays open to the timeout,
            // an extra entry fails the comparison.
            Assert.Equal(new[] { "Platform Error: No Taldeto plug-in found that was able to enumerate platform hardware." },
                (string[])TestSetup.RunInNewDomain(RunWithoutBoard));
        }

        static void RunWithoutBoard()
        {
            var messages = new System.Collections.Generic.List<string>();
            bool closed = false;
            TestSetup.InEmptyDirectory(() => closed = RunProgram(null, box =>
            {
                // Mono's message box draws its text itself, from this field.
                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Close();
            }));
            if (!closed)
                messages.Add("the window stayed open");
            // The result crosses back to the calling domain as AppDomain data under the "result"
            // key.
            AppDomain.CurrentDomain.SetData("result", messages.ToArray());
        }
    }
}
