// Part of the phone stand-in, which stands in for an Android phone (see README).
// The phone's command line: starts the server stand-in and the app, prints each screen and reads
// one command a line from standard input (a file of them can be piped in).
using System;

namespace Stubs.Phone
{
    static class Program
    {
        static int Main(string[] args)
        {
            PhoneOptions options;
            try
            {
                options = PhoneOptions.Parse(args);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: Phone [--profile consumer|agent|agent-nologin|lender] [--customization on|off] [--urls URL] [--setting KEY=VALUE] [--fresh] [--no-server] [--storage DIR] [--quiet-ms MS] [--timeout-ms MS]");
                return 2;
            }

            using (var phone = PhoneDriver.Start(options))
            {
                try
                {
                    Console.Write(phone.LaunchScreen);
                    var screen = phone.Screen();
                    if (screen != phone.LaunchScreen)
                        Console.Write(screen);
                    string line;
                    while (phone.IsRunning && (line = Console.ReadLine()) != null)
                    {
                        line = line.Trim();
                        if (line.Length == 0 || line.StartsWith("#"))
                            continue;
                        Console.WriteLine("> " + line);
                        if (line == "quit")
                            break;
                        Console.Write(phone.Run(line));
                    }
                }
                catch (PhoneException e)
                {
                    Console.WriteLine($"! {e.Message}");
                    return 1;
                }
            }
            return 0;
        }
    }
}
