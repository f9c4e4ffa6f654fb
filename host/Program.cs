/*
 * Parses the options, printing the message and returning 2 on a bad one, then prints every Unity
 * log line and passes each input line to a GameHost until input ends or the host is quitting.
 */
using System;
using UnityEngine;

namespace MideLix.Host
{
    /// <summary>
    /// Starts the game from the "Preloader" scene and reads typed commands from standard input;
    /// the game's device lines go to standard output.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            HostOptions options;
            try
            {
                // A non-numeric --seed gives a FormatException, and a value option with nothing
                // after it gives an IndexOutOfRangeException; both are caught below.
                options = HostOptions.Parse(args);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            Application.logMessageReceived += (line, stack, type) => Console.WriteLine(line);
            var host = new GameHost(options);
            string command;
            while (!host.Quitting && (command = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + command);
                try
                {
                    Console.Write(host.Execute(command));
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }
}
