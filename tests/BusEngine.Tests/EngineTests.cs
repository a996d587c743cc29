/*
 * One test checks that settings sections become string dictionaries, with numbers turned into text
 * and a scalar section giving an empty dictionary. The other redirects console output to watch a
 * disposed Camera's finalizer message appear while an engine is alive. It then checks that
 * shutdown is flagged after the engine is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

namespace BusEngine.Tests
{
    public class EngineTests
    {
        [Fact]
        public void SettingMergesConsoleCommandsAsStringsAndSkipsScalarSections()
        {
            string file = Files.Write("{ \"console_commands\": { \"r_name\": \"bus\", \"r_width\": 800 }, \"console_variables\": \"none\" }");

            using (Engine engine = new Engine(file))
            {
                Dictionary<string, string> commands = engine.Setting["console_commands"];
                Dictionary<string, string> variables = engine.Setting["console_variables"];

                Assert.Equal("bus", commands["r_name"]);
                // The JSON number 800 is expected back as the string "800".
                Assert.Equal("800", commands["r_width"]);
                // console_variables is a plain string, so no entries are expected.
                Assert.Empty(variables);
            }
        }

        [Fact]
        public void TimerFinalizesDisposedObjectsUntilShutdown()
        {
            // Let an earlier test's timer see its shutdown and stop, and finalize what earlier tests left.
            Thread.Sleep(1500);
            GC.Collect();
            GC.WaitForPendingFinalizers();

            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Engine engine = new Engine(Files.Write("{}"));
                CreateAndDisposeCamera();

                Stopwatch watch = Stopwatch.StartNew();
                // Finalization does not happen at once, so the output is polled every 100 ms for
                // up to 5 seconds.
                while (!output.ToString().Contains("Camera ~") && watch.Elapsed < TimeSpan.FromSeconds(5))
                {
                    Thread.Sleep(100);
                }

                Assert.Contains("Camera ~", output.ToString());
                engine.Dispose();
                Assert.True(Engine.IsShutdown);
            }
            finally
            {
                // Restoring the writer in finally keeps later tests writing to the real console
                // even if an assertion fails.
                Console.SetOut(original);
            }
        }

        /// <summary>
        /// NoInlining keeps the Camera reference off the test's own frame, so the object can be
        /// collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateAndDisposeCamera()
        {
            new Camera().Dispose();
        }
    }
}
