/*
 * Tests for the Imation control, used through its AxImation interface. CreateImation sizes the
 * control and opens a FormChild laid over the control's client area. Event, state, program and
 * value calls for a channel are then read back through the matching getters. ClickOn feeds raw
 * mouse messages to a control's window target; this file and SupportTests use it to check that a
 * click raises the control's Click event once per click.
 */
using System;
using System.Windows.Forms;
using ICHECKDBSDK;
using MideTo;
using Xunit;

namespace Tests
{
    public class ImationTests
    {
        /// <summary>
        /// Clicks the control as the user's mouse would: a left button down and up at (5, 5) of
        /// its window, delivered to the control's window procedure.
        /// </summary>
        internal static void ClickOn(Control c)
        {
            // The lParam of a mouse message packs y in the high word and x in the low word: (5 <<
            // 16) | 5 = 327685 is the point (5, 5).
            IntPtr point = (IntPtr)((5 << 16) | 5);
            Message down = Message.Create(c.Handle, 0x201, (IntPtr)1, point); // WM_LBUTTONDOWN, MK_LBUTTON
            Message up = Message.Create(c.Handle, 0x202, IntPtr.Zero, point); // WM_LBUTTONUP
            // The messages go straight to WindowTarget rather than through the message queue, so
            // they are handled at once on this thread; the down is sent before the up so that the
            // pair makes a click.
            c.WindowTarget.OnMessage(ref down);
            c.WindowTarget.OnMessage(ref up);
        }

        [Fact]
        public void ImationCreatesTheSdkOnItsWindowAndHandsCallsOn()
        {
            using (Form host = new Form())
            {
                Imation imation = new Imation();
                host.Controls.Add(imation);
                host.Show();
                // The same object, seen through AxImation as a host would call it.
                AxImation ax = imation;

                // Creating the Imation at 240 by 160 sets the control to that size and opens the
                // FormChild found below.
                ax.CreateImation(240, 160);
                Assert.Equal(new System.Drawing.Size(240, 160), imation.Size);
                FormChild child = null;
                // The child is found by scanning all open forms; the last FormChild in the list is
                // kept.
                foreach (Form f in Application.OpenForms)
                    child = f as FormChild ?? child;
                Assert.NotNull(child);
                Assert.True(child.Visible);
                // Compared in screen coordinates, the child's client area covers the control's
                // exactly.
                Assert.Equal(imation.RectangleToScreen(imation.ClientRectangle), child.RectangleToScreen(child.ClientRectangle));

                ax.SetEvent(2, 4);
                ax.SetState(2, 3);
                ax.SetNewProgram(2, "program 7");
                ax.SetValue(2, "Integer", 12);
                ax.ManualTrigger(2);
                Assert.Equal(4, ax.GetEvent(2));
                Assert.Equal(3, ax.GetState(2));
                Assert.Equal("program 7", ax.GetNewProgram(2));
                Assert.Equal(12, ax.GetResult(2, "Integer"));
                // A type name the getter does not know yields a text starting with "versch.
                // Objekttypen" instead of a value.
                Assert.StartsWith("versch. Objekttypen", (string)ax.GetResult(2, "Unknown"));
                // The child is closed here; the using block disposes only the host.
                child.Close();
            }
        }

        [Fact]
        public void ClickOnImationAndLogBookGridRaisesComClick()
        {
            using (Form host = new Form())
            {
                Imation imation = new Imation();
                LogBookGrid logBook = new LogBookGrid();
                host.Controls.Add(imation);
                host.Controls.Add(logBook);
                host.Show();
                int imationClicks = 0, logBookClicks = 0;
                imation.Click += () => imationClicks++;
                logBook.Click += () => logBookClicks++;

                // Each ClickOn counts once, so one click on the Imation and two on the log book
                // grid give 1 and 2.
                ClickOn(imation);
                ClickOn(logBook);
                ClickOn(logBook);
                Assert.Equal(1, imationClicks);
                Assert.Equal(2, logBookClicks);
            }
        }
    }
}
