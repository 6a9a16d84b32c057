// The start: a console program that does Unity's part for the game (see README, "Start").
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".melrevex");
            string carrier = Session.DefaultCarrier;
            string server = null;
            string connection = "wifi";
            // Flags come in name-value pairs. A final flag with no value is ignored, and any
            // unknown name prints the usage and exits with code 2.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--carrier": carrier = args[i + 1]; break;
                    case "--server": server = args[i + 1]; break;
                    case "--connection": connection = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: host [--data DIR] [--carrier NAME] [--server URL] [--connection wifi|mobile|none]");
                        return 2;
                }
            }

            using (Session session = new Session(data, carrier, server, connection))
            {
                Console.WriteLine("Server: " + session.ServerUrl + "  Data: " + data);
                Console.WriteLine(session.Screen());
                string line;
                // Input ends on "quit", at the end of input, or when the engine asks to quit. The
                // using block disposes the session on every one of these exits.
                while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                {
                    if (line.Trim() == "quit")
                        break;
                    Console.WriteLine(session.Do(line));
                }
            }
            return 0;
        }
    }
}
