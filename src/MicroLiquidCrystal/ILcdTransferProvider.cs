/*
 * Abstracts sending one byte, with mode and backlight flags, to a display.
 */
namespace MicroLiquidCrystal
{
    public interface ILcdTransferProvider
    {
        void Send(byte data, bool mode, bool backlight);

        bool FourBitMode { get; }
    }
}
