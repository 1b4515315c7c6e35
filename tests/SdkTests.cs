/*
 * Tests i_checkDBSDK on its own. Built on a window handle, it opens a FormChild over that window's
 * client area, stores the event, state and program set for a channel, and returns sample values
 * from GetResult by type name until SetValue replaces them.
 */
using System.Windows.Forms;
using ICHECKDBSDK;
using Xunit;

namespace Tests
{
    public class SdkTests
    {
        [Fact]
        public void SdkShowsChildFormAndKeepsItsValues()
        {
            using (Form host = new Form())
            {
                host.Show();
                i_checkDBSDK sdk = new i_checkDBSDK(host.Handle);
                FormChild child = null;
                foreach (Form f in Application.OpenForms)
                    child = f as FormChild ?? child;
                Assert.NotNull(child);
                Assert.True(child.Visible);
                Assert.Equal(host.RectangleToScreen(host.ClientRectangle), child.RectangleToScreen(child.ClientRectangle));

                sdk.SetEvent(1, 5);
                sdk.SetState(1, 3);
                sdk.SetNewProgram(1, "prog");
                Assert.Equal(5, sdk.GetEvent(1));
                Assert.Equal(3, sdk.GetState(1));
                Assert.Equal("prog", sdk.GetNewProgram(1));

                Assert.Equal("sample-text", sdk.GetResult(1, "String"));
                Assert.Equal(28.2948672, sdk.GetResult(1, "Double"));
                Assert.Equal(38, sdk.GetResult(1, "Integer"));
                // Type names are case-sensitive: "String" gives a value, while "string" gives the
                // fallback text.
                Assert.StartsWith("versch. Objekttypen", (string)sdk.GetResult(1, "string"));

                // The value's type picks the slot, whatever name is passed. Int, string and double
                // fill Integer, String and Double, and the float set last leaves Double at 1.5.
                sdk.SetValue(1, "x", 7);
                sdk.SetValue(1, "x", "text");
                sdk.SetValue(1, "x", 1.5);
                sdk.SetValue(1, "x", 2.5f);
                Assert.Equal(7, sdk.GetResult(1, "Integer"));
                Assert.Equal("text", sdk.GetResult(1, "String"));
                Assert.Equal(1.5, sdk.GetResult(1, "Double"));
                child.Close();
            }
        }
    }
}
