// The player: does the engine's part of starting the game.
namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("player: no scene registered yet");
            return 0;
        }
    }
}
