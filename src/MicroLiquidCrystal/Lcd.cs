using System.Threading;

namespace MicroLiquidCrystal
{
    /// <summary>
    /// Drives an HD44780-compatible character display through a transfer provider.
    /// </summary>
    public class Lcd
    {
        #region Private variables

        // HD44780 commands and their flags
        private const byte ClearDisplay = 0x01;
        private const byte EntryModeSet = 0x04;
        private const byte EntryLeft = 0x02;
        private const byte DisplayControl = 0x08;
        private const byte DisplayOn = 0x04;
        private const byte FunctionSet = 0x20;
        private const byte EightBitMode = 0x10;
        private const byte TwoLines = 0x08;
        private const byte SetDdramAddress = 0x80;

        private static readonly byte[] RowOffsets = { 0x00, 0x40 };

        private ILcdTransferProvider _provider;

        private int _rows;

        private int _columns;

        #endregion

        #region Constructors

        public Lcd(ILcdTransferProvider provider, int rows, int columns)
        {
            this._provider = provider;
            this._rows = rows;
            this._columns = columns;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Power-on initialisation, then display on with the cursor off, cleared, left to right
        /// </summary>
        public void Begin()
        {
            byte functionSet = FunctionSet;
            if (!this._provider.FourBitMode)
            {
                functionSet |= EightBitMode;
            }
            if (this._rows > 1)
            {
                functionSet |= TwoLines;
            }

            // The controller starts in 8-bit mode and is set to it three times. In 4-bit mode
            // the nibbles 3,3 and 3,2 do that and then switch it to 4 bits.
            Thread.Sleep(50);
            if (this._provider.FourBitMode)
            {
                this.SendCommand(0x33);
                Thread.Sleep(5);
                this.SendCommand(0x32);
            }
            else
            {
                this.SendCommand(FunctionSet | EightBitMode);
                Thread.Sleep(5);
                this.SendCommand(FunctionSet | EightBitMode);
                this.SendCommand(FunctionSet | EightBitMode);
            }
            this.SendCommand(functionSet);
            this.SendCommand(DisplayControl | DisplayOn);
            this.Clear();
            this.SendCommand(EntryModeSet | EntryLeft);
        }

        /// <summary>
        /// Clears the display and homes the cursor
        /// </summary>
        public void Clear()
        {
            this.SendCommand(ClearDisplay);
            Thread.Sleep(2);
        }

        /// <summary>
        /// Writes the text over the whole line, padded with spaces or cut to the columns
        /// </summary>
        public void WriteLine(int line, string text)
        {
            this.SendCommand((byte)(SetDdramAddress | RowOffsets[line]));
            for (int i = 0; i < this._columns; i++)
            {
                this._provider.Send(i < text.Length ? (byte)text[i] : (byte)' ', true, true);
            }
        }

        #endregion

        #region Private methods

        private void SendCommand(byte command)
        {
            this._provider.Send(command, false, true);
        }

        #endregion
    }
}
