// The start: boots the game on the engine stand-in and reads the player's typed lines from stdin.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new Host(Console.Out);
        host.Boot();
        Console.WriteLine("ready: tap PATH | drag PATH PATH | wait SECONDS | screen | focus off|on | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!host.Run(line)) break;
        }
        return 0;
    }
}
