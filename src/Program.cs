/*
 * Loads settings from the first argument and logs every key and value of two named sections. It
 * then loads the model file in the second argument with two loaders and logs their sizes.
 * Console.ReadLine holds the program until a line is read, so the engine is disposed only after
 * that.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BusEngine
{
    /// <summary>
    /// Starts the engine: BusEngine.exe &lt;settings.json&gt; &lt;model.obj&gt;
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (Engine engine = new Engine(args[0]))
            {
                foreach (string section in new string[] { "console_commands", "console_variables" })
                {
                    // The cast needs each of the two sections to be a string dictionary.
                    foreach (KeyValuePair<string, string> item in (Dictionary<string, string>)engine.Setting[section])
                    {
                        Log.Info(item.Key + " = " + item.Value);
                    }
                }

                Run(args[1]);
                Console.ReadLine();
            }
        }

        // Kept out of Main so that nothing on Main's frame keeps these objects from the timer's collection.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Run(string modelFile)
        {
            // Each object is created and disposed at once, and no reference to it is kept.
            new Core().Dispose();
            new Camera().Dispose();
            new Rendering().Dispose();

            Test test = new Test();
            test.Load(modelFile);
            if (test.VertexData != null)
            {
                Log.Info("Test: " + test.VertexData.Length + " vertices, " + test.IndexData.Length + " indices");
            }

            // This reports the length of the flat float array Load returns, not a vertex count.
            Log.Info("Test2: " + new Test2().Load(modelFile).Length + " floats");
        }
    }
}
