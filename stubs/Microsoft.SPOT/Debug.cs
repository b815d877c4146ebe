// Stand-in for the Micro Framework's Microsoft.SPOT.Debug, which prints to the board's debug
// port. Here the lines go to the console.
namespace Microsoft.SPOT
{
    public static class Debug
    {
        public static void Print(string text)
        {
            System.Console.WriteLine(text);
        }

        public static void GC(bool force)
        {
            if (force)
            {
                System.GC.Collect();
            }
        }
    }
}
