/*
 * Implements ILogger by writing every message to standard output with no level prefix, so Debug,
 * Info, Warning and Error lines all look alike.
 */
using System;

namespace MelvaTia
{
    public class ConsoleLoger : ILogger
    {
        public void Debug(string message)
        {
            Console.WriteLine(message);
        }

        public void Error(string message)
        {
            Console.WriteLine(message);
        }

        public void Info(string message)
        {
            Console.WriteLine(message);
        }

        public void Warning(string message)
        {
            Console.WriteLine(message);
        }
    }
}
