using System;

/// <summary>
/// Starts the game on the title screen and plays the commands read from standard input, one a line,
/// until the input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var player = new Player(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
            player.Execute(line);
    }
}
