// Stand-in for the platform's logging: trace lines go to standard error.
using System;

namespace VALRELIO.Runtime.Common.Logging
{
    public enum LogLevel
    {
        Information
    }

    public interface IGTPLog
    {
        void WriteTraceLog(LogLevel level, string message);
    }

    public static class VALRELIOLogManager
    {
        public static IGTPLog GetLogger(string name)
        {
            return new ConsoleLog(name);
        }

        class ConsoleLog : IGTPLog
        {
            readonly string name;

            public ConsoleLog(string name)
            {
                this.name = name;
            }

            public void WriteTraceLog(LogLevel level, string message)
            {
                Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2}: {3}", DateTime.Now, level, name, message);
            }
        }
    }
}
