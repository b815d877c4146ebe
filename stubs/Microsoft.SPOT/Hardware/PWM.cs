// Stand-in for the Micro Framework's PWM output of the board. There is no pin here: it keeps its
// frequency and duty cycle and prints a console line each time one of them changes.
namespace Microsoft.SPOT.Hardware
{
    public class PWM
    {
        private double frequency;
        private double dutyCycle;

        public PWM(Cpu.PWMChannel channel, double frequency_Hz, double dutyCycle, bool invert)
        {
            this.frequency = frequency_Hz;
            this.dutyCycle = dutyCycle;
        }

        public double Frequency
        {
            get { return this.frequency; }
            set
            {
                if (value != this.frequency)
                {
                    this.frequency = value;
                    this.PrintOutput();
                }
            }
        }

        public double DutyCycle
        {
            get { return this.dutyCycle; }
            set
            {
                if (value != this.dutyCycle)
                {
                    this.dutyCycle = value;
                    this.PrintOutput();
                }
            }
        }

        public void Start()
        {
            Debug.Print("PWM started");
            this.PrintOutput();
        }

        private void PrintOutput()
        {
            Debug.Print("PWM " + this.frequency + " Hz, duty cycle " + this.dutyCycle);
        }
    }
}
