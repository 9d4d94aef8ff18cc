// Stand-in for UnityEngine's Debug, ILogger and UnityException (Unity engine, not available here): the log goes to
// standard error.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ILogger also has log handler, type filter and Log methods; this one has only
    /// logEnabled.
    /// </summary>
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        static readonly Logger s_logger = new Logger();

        public static ILogger unityLogger { get { return s_logger; } }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        // Also kept in Engine.Exceptions.
        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Write("Exception: ", exception);
        }

        static void Write(string kind, object message)
        {
            if (s_logger.logEnabled)
                Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
