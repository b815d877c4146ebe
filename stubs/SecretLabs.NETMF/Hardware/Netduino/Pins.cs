// Stand-in for the Netduino firmware's pin numbers: the digital pins that the program uses.
using Microsoft.SPOT.Hardware;

namespace SecretLabs.NETMF.Hardware.Netduino
{
    public static class Pins
    {
        public const Cpu.Pin GPIO_PIN_D0 = (Cpu.Pin)0;
        public const Cpu.Pin GPIO_PIN_D1 = (Cpu.Pin)1;
        public const Cpu.Pin GPIO_PIN_D2 = (Cpu.Pin)2;
        public const Cpu.Pin GPIO_PIN_D4 = (Cpu.Pin)4;
        public const Cpu.Pin GPIO_PIN_D5 = (Cpu.Pin)5;
        public const Cpu.Pin GPIO_PIN_D6 = (Cpu.Pin)6;
        public const Cpu.Pin GPIO_PIN_D7 = (Cpu.Pin)7;
        public const Cpu.Pin GPIO_PIN_D13 = (Cpu.Pin)13;
    }

    public static class PWMChannels
    {
        public const Cpu.PWMChannel PWM_PIN_D3 = (Cpu.PWMChannel)3;
    }
}
