using System.IO;
using Xunit;

// Engine's timer and IsShutdown are static, so tests that start an engine run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BusEngine.Tests
{
    internal static class Files
    {
        public const string Square =
            "# two triangles sharing an edge\n" +
            "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\n" +
            "vt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\n" +
            "vn 0 0 1\nvn 0 0 -1\n" +
            "f 1/2/1 2/3/1 3/4/1\n" +
            "f 1/2/2 3/4/2 4/1/2\n";

        public const string SquareWithoutTextures =
            "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvn 0 0 1\n" +
            "f 1//1 2//1 3//1\n" +
            "f 1 3 4\n";

        public static string Write(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }
    }
}
