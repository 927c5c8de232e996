// Starts the game: builds the scenes, loads the first, then runs one typed command a line until quit or end of input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var host = new Host(Console.Out);
        host.Start();
        Console.WriteLine("Type 'help' for the commands.");
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
            host.Execute(line);
    }
}
