using System;

/// Starts the game in the player and reads its commands from standard input until it ends.
public static class Program
{
    public static void Main()
    {
        var game = new Game(Console.WriteLine);
        string line;
        while (!game.Quit && (line = Console.ReadLine()) != null)
            game.Command(line);
    }
}
