/*
 * Lets the cycle thread report standby, running and pause-end states back.
 */
namespace OpenZapper
{
    public interface IZapperCallback
    {
        void ZapperStandby();

        void ZapperRunning();

        void ZapperPauseEnded();
    }
}
