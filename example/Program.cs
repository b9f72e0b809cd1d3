using System;

/// <summary>
/// Starts the game at scene 0 and plays the commands typed on standard input, one a line, until
/// Application.Quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        new Game().Run(Console.In, Console.Out);
    }
}
