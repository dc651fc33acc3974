// The start: plays the engine's part. It builds the first scene, then reads one command a line
// from standard input and runs the frames between; end of input ends the program.
using System;
using UnityEngine;

namespace WhiteHoleExample
{
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine(Player.Help);
            Player.Start();
            string line;
            while (!Runtime.quit && (line = Console.ReadLine()) != null) Player.Do(line);
        }
    }
}
