/*
 * Runs Main end to end with a temporary settings file and the square model. It feeds one empty
 * line so that Console.ReadLine returns, then checks the logged setting and model counts.
 */
using System;
using System.IO;
using Xunit;

namespace BusEngine.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void MainLogsSettingsAndModelCounts()
        {
            string settings = Files.Write("{ \"console_commands\": { \"r_width\": \"640\" }, \"console_variables\": {} }");
            string model = Files.Write(Files.Square);
            TextReader input = Console.In;
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(Environment.NewLine));
            Console.SetOut(output);
            try
            {
                Program.Main(new[] { settings, model });
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(original);
            }

            Assert.Contains("r_width = 640", output.ToString());
            Assert.Contains("Test: 4 vertices, 6 indices", output.ToString());
            // The 48 floats are 18 for positions, 12 for texture coordinates and 18 for normals
            // across the six corners.
            Assert.Contains("Test2: 48 floats", output.ToString());
        }
    }
}
