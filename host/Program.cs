// The start: a console program doing Unity's part. It builds the registered scenes, runs frames of
// simulated time and delivers typed input; one command per line on standard input.
using System;
using System.Globalization;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : Environment.TickCount;
        Console.WriteLine($"seed {seed}");
        World.Start(seed);
        string line;
        while (!World.Quit && (line = Console.ReadLine()) != null)
        {
            var output = World.Command(line.Trim());
            if (output != "") Console.WriteLine(output);
        }
    }
}
