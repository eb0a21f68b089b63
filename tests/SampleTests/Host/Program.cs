using System;
using System.Threading;
using RALNOZA.QTMDotNetKernel;
using RALNOZA.QTMDotNetKernelInterface.Environment;

namespace SampleHost
{
    /// <summary>
    /// SampleHost DLL NS.CLASS.METHOD [NAME=VALUE ...]: loads DLL exclusively (in an AppDomain of its
    /// own, which the kernel makes only from the default domain), runs the test with those inputs
    /// and unloads it. Prints "DOMAIN name" per domain the kernel made, "RESULT code",
    /// "PARAM name=value" per parameter (or "EXCEPTION text") and "UNLOADED true|false".
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            DotNetKernel kernel = new DotNetKernel(new QSPREnvironment(Guid.NewGuid().ToString()));
            string list = "";
            bool hide = false;
            if (!kernel.LoadTestDLL(args[0], ref list, true, ref hide))
                return 1;
            foreach (AppDomain domain in kernel.domainList)
                Console.WriteLine("DOMAIN " + domain.FriendlyName);

            object[,] inputs = new object[args.Length - 2, 10];
            for (int i = 2; i < args.Length; i++)
            {
                string[] nameValue = args[i].Split(new char[] { '=' }, 2);
                object[] row = { nameValue[0], nameValue[1], "", "", 1, "Input", "", "", "String", true };
                for (int c = 0; c < row.Length; c++)
                    inputs[i - 2, c] = row[c];
            }
            ManualResetEvent done = new ManualResetEvent(false);
            kernel.OnTestDone += (name, result, parameters) =>
            {
                Console.WriteLine("RESULT " + result);
                object[,] outputs = parameters as object[,];
                if (outputs == null)
                    Console.WriteLine("EXCEPTION " + parameters);
                else
                    for (int c = 0; c < outputs.GetLength(1); c++)
                        Console.WriteLine("PARAM " + outputs[18, c] + "=" + outputs[3, c]);
                done.Set();
            };
            object objParameters = inputs;
            object objProperties = new object[] { args[1], "This PC", "False", false };
            kernel.RunTest(args[0], args[1], ref objParameters, ref objProperties);
            if (!done.WaitOne(30000))
                return 1;
            Console.WriteLine("UNLOADED " + kernel.UnLoadTestDLL(args[0], true));
            return 0;
        }
    }
}
