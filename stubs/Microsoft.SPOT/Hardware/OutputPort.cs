// Stand-in for the Micro Framework's OutputPort, a digital output pin of the board. There is no
// pin here: it keeps the state last written.
namespace Microsoft.SPOT.Hardware
{
    public class OutputPort
    {
        private bool state;

        public OutputPort(Cpu.Pin portId, bool initialState)
        {
            this.state = initialState;
        }

        public void Write(bool state)
        {
            this.state = state;
        }

        public bool Read()
        {
            return this.state;
        }
    }
}
