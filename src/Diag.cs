using System;

namespace Simple.Workflow
{
    /// <summary>
    /// Diagnostics for the workflow hosts.
    /// </summary>
    public static class Diag
    {
        /// <summary>Write a warning to standard error.</summary>
        public static void Warn(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
