// The start: runs Jelly in this console. Commands come one a line on standard input (see README.md);
// the game runs in real time between them, and the screen is printed after each.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var shell = new Shell();
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (!shell.HasQuit && !lines.IsCompleted)
            {
                if (lines.TryTake(out string line))
                {
                    Console.WriteLine("> " + line);
                    Console.Write(shell.Execute(line));
                }
                else
                {
                    shell.Frame();
                }
            }
        }
    }
}
