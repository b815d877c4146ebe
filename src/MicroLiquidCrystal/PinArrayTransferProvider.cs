/*
 * Sends bytes to an HD44780 display over seven output pins (register select, backlight, enable and
 * data lines D4 to D7), splitting each byte into two four-bit halves that enable strobes in turn.
 */
using Microsoft.SPOT.Hardware;

namespace MicroLiquidCrystal
{
    /// <summary>
    /// Sends each byte over one output port a pin, four data bits at a time.
    /// </summary>
    public class PinArrayTransferProvider : ILcdTransferProvider
    {
        #region Private variables

        private OutputPort _backlight;

        private OutputPort _rs;

        private OutputPort _enable;

        private OutputPort[] _data;

        #endregion

        #region Constructors

        public PinArrayTransferProvider(Cpu.Pin backlight, Cpu.Pin rs, Cpu.Pin enable, Cpu.Pin d4, Cpu.Pin d5, Cpu.Pin d6, Cpu.Pin d7)
        {
            this._backlight = new OutputPort(backlight, false);
            this._rs = new OutputPort(rs, false);
            this._enable = new OutputPort(enable, false);
            this._data = new OutputPort[] { new OutputPort(d4, false), new OutputPort(d5, false), new OutputPort(d6, false), new OutputPort(d7, false) };
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Always true, so Lcd.Begin sends the 0x33, 0x32 nibble sequence that switches the
        /// controller to 4-bit mode.
        /// </summary>
        public bool FourBitMode
        {
            get { return true; }
        }

        /// <summary>
        /// mode drives RS: Lcd passes false for commands and true for characters. The high nibble
        /// goes first, so 0x28 sets D5, then D7.
        /// </summary>
        public void Send(byte data, bool mode, bool backlight)
        {
            this._rs.Write(mode);
            this._backlight.Write(backlight);
            this.WriteNibble(data >> 4);
            this.WriteNibble(data);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Puts the low four bits on D4-D7 and pulses enable
        /// </summary>
        private void WriteNibble(int nibble)
        {
            for (int i = 0; i < 4; i++)
            {
                // Bit i goes to _data[i], so D4 carries bit 0, and bits above the fourth of the
                // int argument are ignored.
                this._data[i].Write(((nibble >> i) & 1) == 1);
            }
            this._enable.Write(true);
            this._enable.Write(false);
        }

        #endregion
    }
}
