/*
 * Loads a two-triangle square from OBJ text with both loaders and compares the results with
 * hand-built arrays. Test keeps the shared positions and separate zero-based index lists. Test2
 * expands each face corner into flat positions, then texture coordinates, then normals.
 */
using System.Linq;
using OpenTK;
using Xunit;

namespace BusEngine.Tests
{
    public class LoaderTests
    {
        [Fact]
        public void TestLoadGivesVerticesAndZeroBasedIndices()
        {
            Test model = new Test();
            model.Load(Files.Write(Files.Square));

            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) }, model.VertexData);
            // Face indices 1 2 3 and 1 3 4 become 0 1 2 and 0 2 3, so one is subtracted from each.
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, model.IndexData);
            Assert.Equal(new[] { 1, 2, 3, 1, 3, 0 }, model.TexIndex);
            Assert.Equal(new[] { 0, 0, 0, 1, 1, 1 }, model.NormIndex);

            Test bare = new Test();
            bare.Load(Files.Write(Files.SquareWithoutTextures));

            Assert.Equal(model.VertexData, bare.VertexData);
            Assert.Equal(model.IndexData, bare.IndexData);
            // Corners written as 1//1 or 1 carry no texture index. The second face also lacks
            // normals, which leaves three normal indices.
            Assert.Empty(bare.TexIndex);
            Assert.Equal(new[] { 0, 0, 0 }, bare.NormIndex);
        }

        [Fact]
        public void Test2LoadGivesPositionsThenTextureCoordinatesThenNormalsPerCorner()
        {
            // There are six corners of three floats each: the first face uses vertices 1 2 3 and
            // the second uses 1 3 4.
            float[] positions = { 0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 0, 0, 1, 1, 0, 0, 1, 0 };
            float[] texCoords = { 1, 0, 1, 1, 0, 1, 1, 0, 0, 1, 0, 0 };
            float[] normals = { 0, 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, -1, 0, 0, -1, 0, 0, -1 };
            Test2 model = new Test2();

            float[] data = model.Load(Files.Write(Files.Square));

            Assert.Equal(positions.Concat(texCoords).Concat(normals), data);
            Assert.Equal(positions, model.VertexData);
            Assert.Equal(texCoords, model.TexCoord);

            float[] bare = new Test2().Load(Files.Write(Files.SquareWithoutTextures));

            // The bare file yields 18 position floats and then only the first face's three
            // normals.
            Assert.Equal(positions.Concat(new float[] { 0, 0, 1, 0, 0, 1, 0, 0, 1 }), bare);
        }
    }
}
