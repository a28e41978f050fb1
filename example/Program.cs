/*
 * Reads commands from standard input, prints each non-empty reply, and stops at end of input or on
 * quit.
 */
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var host = new Host();
        host.Start();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            string reply = host.Execute(line);
            if (reply == null) break;
            if (reply.Length > 0) Console.WriteLine(reply);
        }
    }
}
