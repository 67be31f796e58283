// The start program's part (the phone's): boots the game and reads one typed command a line from
// standard input, printing what each changed.
using System;

namespace Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start.Boot(args.Length > 0 ? args[0] : "Menu");
            Console.Write(Commands.Run("show"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(Commands.Run(line));
                if (line.Trim() == "quit")
                {
                    break;
                }
            }
        }
    }
}
