/*
 * Loads a VI file into LabViewKernel, runs it with a table of parameters and waits for OnVIDone,
 * which is raised on another thread. It then checks the reported name, the result and the output
 * values.
 */
using System;
using System.IO;
using System.Threading;
using RALNOZA.QTMLabViewKernel;
using Xunit;

namespace Tests.Part011
{
    public class LabViewKernelTests
    {
        [Fact]
        public void RunTest_RunsTheVIThroughTheRuntime_AndReportsDone()
        {
            // A stand-in VI: indicator lines NAME=VALUE, {CONTROL} takes a control's value.
            string vi = Path.Combine(Path.GetTempPath(), "part011_" + Guid.NewGuid().ToString("N") + ".vi");
            // With A given the value "5", the line "Echo=got {A}" yields "got 5".
            File.WriteAllText(vi, "Echo=got {A}\nResult=True\n");

            var kernel = new LabViewKernel();
            string list = "";
            Assert.True(kernel.LoadTestDLL(vi, ref list));
            // The list of loaded tests comes back as the file name followed by a trailing comma.
            Assert.Equal(Path.GetFileName(vi) + ",", list);

            string doneName = null; int doneResult = -100; object doneParams = null;
            var done = new ManualResetEvent(false);
            // The handler stores what it receives and sets the event, and the test waits up to
            // 20000 ms for it.
            kernel.OnVIDone += (n, r, p) => { doneName = n; doneResult = r; doneParams = p; done.Set(); };

            object parameters = new object[,] {
                { "A", "5", "", "", "1", "Input", "", "", "int" },
                { "Echo", "", "", "", "1", "Output", "", "", "string" } };
            Assert.True(kernel.RunTest(vi, "VITest", ref parameters));
            Assert.True(done.WaitOne(20000));

            Assert.Equal("VITest", doneName);
            Assert.Equal(LabViewKernel.iPassed, doneResult);
            var outParams = (object[,])doneParams;
            // The returned array is indexed field first, so [3, 1] is field 3 of the second
            // parameter, which is Echo.
            Assert.Equal("got 5", outParams[3, 1]);
            Assert.True(kernel.CloseKernel());
        }
    }
}
