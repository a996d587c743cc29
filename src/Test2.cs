/*
 * Reads a Wavefront OBJ text file and expands its indexed data into plain float lists with one
 * copy per face corner. Load parses positions, texture coordinates, normals and the first three
 * corners of each face, flattens the face indices into IndexData, TexIndex and NormIndex, then
 * looks each index up and copies the referenced values out. The returned array holds all
 * positions, then all texture coordinates, then all normals, as three blocks rather than
 * interleaved per vertex. Every list is a field that is never cleared, so repeated Load calls on
 * one instance append to earlier results.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BusEngine
{
    public class Test2 : IDisposable
    {
        private const string WHITESPACE_RE = "\\s+";
        public List<float> VertexData = new List<float>();
        public List<float> TexCoord = new List<float>();
        public List<int> IndexData = new List<int>();
        public List<int> TexIndex = new List<int>();
        public List<int> NormIndex = new List<int>();

        /// <summary>
        /// Receives positions, then texture coordinates, then normals, in that order; Load returns
        /// a copy of it.
        /// </summary>
        private List<float> _model = new List<float>();

        private List<List<int>> _IndexData = new List<List<int>>();
        private List<List<int>> _texIndex = new List<List<int>>();
        private List<List<int>> _normIndex = new List<List<int>>();

        private List<List<float>> _VertexDatas = new List<List<float>>();
        private List<List<float>> _texCoords = new List<List<float>>();
        private List<List<float>> _normCoords = new List<List<float>>();


        public float[] Load(string filePath)
        {
            if (!File.Exists(filePath))
            {
                MessageBox.Show("Failed to open the file: " + filePath);
                // A missing file shows a message box and returns a one-element array holding 0
                // instead of throwing.
                return new float[1];
            }

            using (var sr = new StreamReader(filePath))
            {
                string[] text = sr.ReadToEnd().Split(new string[] { "\r\n", "\n\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < text.Length; i++)
                {
                    if (!text[i].StartsWith("#"))
                    {
                        List<string> list = new List<string>(Regex.Split(text[i].Trim(), WHITESPACE_RE));
                        if (list.Count > 0)
                        {
                            if (list[0] == "v")
                            {
                                float x, y, z;
                                // An unreadable number becomes 0 from TryParse; a line with fewer
                                // than three numbers throws on the missing token.
                                float.TryParse(list[1], out x);
                                float.TryParse(list[2], out y);
                                float.TryParse(list[3], out z);
                                _VertexDatas.Add(new List<float> { x, y, z });
                            }
                            else if (list[0] == "vt")
                            {
                                float x, y;
                                float.TryParse(list[1], out x);
                                float.TryParse(list[2], out y);
                                _texCoords.Add(new List<float> { x, y });
                            }
                            else if (list[0] == "vn")
                            {
                                float x, y, z;
                                float.TryParse(list[1], out x);
                                float.TryParse(list[2], out y);
                                float.TryParse(list[3], out z);
                                _normCoords.Add(new List<float> { x, y, z });
                            }
                            else if (list[0] == "f")
                            {
                                List<int> ind = new List<int>();
                                List<int> coord = new List<int>();
                                List<int> norm = new List<int>();

                                // Only corners 1 to 3 are read, and each index drops by 1 from
                                // OBJ's 1-based form; an index of 0 becomes -1 and throws in the
                                // lookups below.
                                for (int j = 1; j < 4; j++)
                                {
                                    string[] vals = list[j].Split('/');
                                    ind.Add(int.Parse(vals[0]) - 1);
                                    // An empty slot, as in "5//2", is skipped, which leaves coord
                                    // with fewer entries than ind.
                                    if (vals.Length > 1 && vals[1].Length > 0)
                                        coord.Add(int.Parse(vals[1]) - 1);
                                    if (vals.Length > 2 && vals[2].Length > 0)
                                        norm.Add(int.Parse(vals[2]) - 1);
                                }

                                _IndexData.Add(ind);
                                _texIndex.Add(coord);
                                _normIndex.Add(norm);
                            }
                        }
                    }
                }

                for (int i = 0; i < _IndexData.Count; i++)
                {
                    for (int j = 0; j < _IndexData[i].Count; j++)
                    {
                        IndexData.Add(_IndexData[i][j]);
                    }
                }

                for (int i = 0; i < _texIndex.Count; i++)
                {
                    for (int j = 0; j < _texIndex[i].Count; j++)
                    {
                        TexIndex.Add(_texIndex[i][j]);
                    }
                }

                for (int i = 0; i < _normIndex.Count; i++)
                {
                    for (int j = 0; j < _normIndex[i].Count; j++)
                    {
                        NormIndex.Add(_normIndex[i][j]);
                    }
                }

                // Lookups start only after the whole file is read, so a face may refer to a v line
                // that appears later in the file. Example: IndexData 0,1,2 copies vertices 0, 1
                // and 2, nine floats, into both _model and VertexData; a vertex shared by two
                // faces is copied once per use.
                for (int i = 0; i < IndexData.Count; i++)
                {
                    int index = IndexData[i];
                    List<float> data = _VertexDatas[index];

                    for (int j = 0; j < data.Count; j++)
                    {
                        _model.Add(data[j]);
                        VertexData.Add(data[j]);
                    }
                }

                // Each texture index adds two floats; when faces omit that slot, TexIndex is
                // shorter than IndexData and this block has fewer entries than there are corners.
                for (int i = 0; i < TexIndex.Count; i++)
                {
                    int index = TexIndex[i];
                    List<float> data = _texCoords[index];

                    for (int j = 0; j < data.Count; j++)
                    {
                        _model.Add(data[j]);
                        TexCoord.Add(data[j]);
                    }
                }

                // Normals go only into _model. For one face "f 1/1/1 2/2/2 3/3/3" the result is 9
                // position, 6 texture and 9 normal floats, 24 in all.
                for (int i = 0; i < NormIndex.Count; i++)
                {
                    int index = NormIndex[i];
                    List<float> data = _normCoords[index];

                    for (int j = 0; j < data.Count; j++)
                    {
                        _model.Add(data[j]);
                    }
                }

                // ToArray returns a new array, so later appends to _model do not reach the caller.
                return _model.ToArray();
            }
        }

        public void Dispose()
        {

        }

        ~Test2()
        {
            Log.Info("Model ~");
        }
    }
}
