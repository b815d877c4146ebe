/*
 * Checks the exact stream of commands and characters that Lcd sends for Begin, Clear and two
 * WriteLine calls, through a provider that records them instead of driving pins.
 */
using System.Text;
using MicroLiquidCrystal;
using Xunit;

namespace OpenZapper.Tests
{
    public class LcdTests
    {
        /// <summary>
        /// Writes commands as [XX] and characters as they are
        /// </summary>
        private class RecordingProvider : ILcdTransferProvider
        {
            public StringBuilder Sent = new StringBuilder();

            public bool FourBitMode
            {
                get { return true; }
            }

            public void Send(byte data, bool mode, bool backlight)
            {
                this.Sent.Append(mode ? ((char)data).ToString() : "[" + data.ToString("X2") + "]");
            }
        }

        [Fact]
        public void BeginClearAndWriteLineSendTheControllerCommands()
        {
            RecordingProvider provider = new RecordingProvider();
            Lcd lcd = new Lcd(provider, 2, 16);

            lcd.Begin();
            lcd.Clear();
            lcd.WriteLine(1, "Pause");
            lcd.WriteLine(0, "OPEN ZAPPER v1.0 and more");

            Assert.Equal("[33][32][28][0C][01][06]" + "[01]" + "[C0]Pause           " + "[80]OPEN ZAPPER v1.0", provider.Sent.ToString());
        }
    }
}
