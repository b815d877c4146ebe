using Microsoft.SPOT.Hardware;

namespace MicroLiquidCrystal
{
    /// <summary>
    /// Makes transfer providers over the board's pins.
    /// </summary>
    public static class PinArrayFactory
    {
        public static PinArrayTransferProvider FromPin4bit(Cpu.Pin backlight, Cpu.Pin rs, Cpu.Pin enable, Cpu.Pin d4, Cpu.Pin d5, Cpu.Pin d6, Cpu.Pin d7)
        {
            return new PinArrayTransferProvider(backlight, rs, enable, d4, d5, d6, d7);
        }
    }
}
