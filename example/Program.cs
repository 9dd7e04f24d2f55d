using System;
using Simple.Workflow.Licensing;

namespace Simple.Workflow.Example
{
    /// <summary>
    /// What a workflow host does at its start: check the license once, show it, and stop when it is denied.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            LicenseGate.Ensure(false);
            Console.WriteLine(LicenseGate.Describe());
            if (!LicenseGate.IsAllowed)
            {
                Console.Error.WriteLine(LicenseGate.DenialMessage);
                return 1;
            }
            return 0;
        }
    }
}
