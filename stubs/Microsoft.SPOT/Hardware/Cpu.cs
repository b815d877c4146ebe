// Stand-in for the Micro Framework's Cpu pin and PWM channel numbers of the board.
namespace Microsoft.SPOT.Hardware
{
    public static class Cpu
    {
        public enum Pin
        {
        }

        public enum PWMChannel
        {
        }
    }
}
