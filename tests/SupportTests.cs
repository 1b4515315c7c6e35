/*
 * Tests for support code shared by the controls. They cover COM registration of VirtualGrid and
 * LoggerPropertiesGrid under HKEY_CLASSES_ROOT\CLSID, OLE colours on AxVirtualGrid, display text
 * of the Status enum through its TypeConverter, and LOGFONT parsing together with SetFont ignoring
 * bad strings. The last test checks that a click on either control's inner grid raises the outer
 * Click. Registration writes to the real registry, so that test needs rights to HKEY_CLASSES_ROOT
 * and unregisters both types before it ends.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using MideTo;
using Xunit;

namespace Tests
{
    public class SupportTests
    {
        [Fact]
        public void RegistrationKeysAndOleColours()
        {
            VirtualGrid.Register(typeof(VirtualGrid));
            LoggerPropertiesGrid.Register(typeof(LoggerPropertiesGrid));
            foreach (System.Type type in new[] { typeof(VirtualGrid), typeof(LoggerPropertiesGrid) })
            {
                // The key name is the type's GUID in braces ("B" format). Its default value holds
                // the full type name, and its Control subkey must exist.
                using (RegistryKey clsid = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + type.GUID.ToString("B")))
                {
                    Assert.Equal(type.FullName, clsid.GetValue(""));
                    Assert.NotNull(clsid.OpenSubKey("Control"));
                }
            }
            VirtualGrid.Unregister(typeof(VirtualGrid));
            LoggerPropertiesGrid.Unregister(typeof(LoggerPropertiesGrid));
            // Unregister removes the whole CLSID key of each type.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + typeof(VirtualGrid).GUID.ToString("B")));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + typeof(LoggerPropertiesGrid).GUID.ToString("B")));

            using (VirtualGrid grid = new VirtualGrid())
            {
                AxVirtualGrid ax = grid;
                ax.BackColor = 0x0000FF; // OLE_COLOR is 0x00BBGGRR
                ax.ForeColor = 0xFF0000;
                // In 0x0000FF the red byte is FF, giving red; in 0xFF0000 the blue byte is FF,
                // giving blue. The getter returns the same OLE value that was set.
                Assert.Equal(Color.Red.ToArgb(), ((Control)grid).BackColor.ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), ((Control)grid).ForeColor.ToArgb());
                Assert.Equal(0x0000FF, ax.BackColor);
            }
        }

        [Fact]
        public void StatusText_IsTheResourceOrThePlainName()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(LoggerPropertiesGrid.Status));
            // reportGone has resource text, so that text is shown; reportConfirmGoneTimeout has
            // none and falls back to the member name.
            Assert.Equal("Report from {0} to {1} didn't come in from {2}.", converter.ConvertToString(LoggerPropertiesGrid.Status.reportGone));
            Assert.Equal("reportConfirmGoneTimeout", converter.ConvertToString(LoggerPropertiesGrid.Status.reportConfirmGoneTimeout));
        }

        [Fact]
        public void FontStringsAreParsedAndABadOneLeavesTheGridFont()
        {
            LOGFONT font = new LOGFONT();
            // The string has fourteen comma-separated fields: thirteen numbers in LOGFONT order
            // (height, width, escapement, orientation, weight, italic, and so on) and then the
            // face name.
            Assert.True(font.FromString("-16,0,0,0,700,1,0,0,0,0,0,0,0,Arial"));
            Assert.Equal(-16, font.lfHeight);
            Assert.Equal(700, font.lfWeight);
            Assert.Equal(1, font.lfItalic);
            Assert.Equal("Arial", font.lfFaceName);
            // Twelve numbers, a non-numeric weight, a blank face name and null all return false,
            // and these failed calls leave the earlier Arial in place.
            Assert.False(font.FromString("-16,0,0,0,700,0,0,0,0,0,0,0,Arial"));
            Assert.False(font.FromString("-16,0,0,0,bold,0,0,0,0,0,0,0,0,Arial"));
            Assert.False(font.FromString("-16,0,0,0,700,0,0,0,0,0,0,0,0, "));
            Assert.False(font.FromString(null));
            Assert.Equal("Arial", font.lfFaceName);

            using (VirtualGrid virtualGrid = new VirtualGrid())
            using (LoggerPropertiesGrid loggerGrid = new LoggerPropertiesGrid())
            {
                Font virtualFont = virtualGrid.Controls[0].Font, loggerFont = loggerGrid.Controls[0].Font;
                // An empty face name and a string in another format are both rejected, so each
                // inner grid keeps the very same Font object.
                virtualGrid.SetFont("-16,0,0,0,700,0,0,0,0,0,0,0,0,");
                loggerGrid.SetFont("Arial,12");
                Assert.Same(virtualFont, virtualGrid.Controls[0].Font);
                Assert.Same(loggerFont, loggerGrid.Controls[0].Font);
            }
        }

        [Fact]
        public void ClickOnTheInnerGridRaisesComClick()
        {
            using (Form host = new Form())
            {
                VirtualGrid virtualGrid = new VirtualGrid();
                LoggerPropertiesGrid loggerGrid = new LoggerPropertiesGrid();
                host.Controls.Add(virtualGrid);
                host.Controls.Add(loggerGrid);
                host.Show();
                int clicks = 0;
                virtualGrid.Click += () => clicks++;
                loggerGrid.Click += () => clicks += 10;

                // The clicks go to the inner grids. One from VirtualGrid and ten from
                // LoggerPropertiesGrid make 11, so each inner click raised its outer event exactly
                // once.
                ImationTests.ClickOn(virtualGrid.Controls[0]);
                ImationTests.ClickOn(loggerGrid.Controls[0]);
                Assert.Equal(11, clicks);
            }
        }
    }
}
