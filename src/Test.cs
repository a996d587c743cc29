/*
 * Reads a Wavefront OBJ text file into memory: vertex positions, texture coordinates, normals and
 * triangle faces. Load first sorts each line into private per-record lists, then flattens them
 * into the public IndexData, TexIndex, NormIndex and VertexData members that a caller reads
 * afterwards. Each face keeps only its first three corners, and every OBJ index is shifted from
 * 1-based to 0-based. The private lists are never cleared, so a second Load on the same instance
 * builds on everything earlier calls read.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using OpenTK;

namespace BusEngine
{
    public class Test : IDisposable
    {
        private const string WHITESPACE_RE = "\\s+";
        /// <summary>
        /// Three 0-based position indices per face, in file order, each pointing into VertexData;
        /// null until Load reads a file.
        /// </summary>
        public int[] IndexData;
        public List<float> TexCoord = new List<float>();
        public List<int> TexIndex = new List<int>();
        public List<int> NormIndex = new List<int>();

        private List<List<int>> _IndexData = new List<List<int>>();
        private List<List<int>> _texIndex = new List<List<int>>();
        private List<List<int>> _normIndex = new List<List<int>>();

        private List<Vector3> _VertexDatas = new List<Vector3>();
        private List<List<float>> _texCoords = new List<List<float>>();
        private List<List<float>> _normCoords = new List<List<float>>();

        public Vector3[] VertexData;

        public Test()
        {
        }

        public void Load(string filePath)
        {
            // A missing file shows a message box and returns without throwing, so the public
            // arrays stay as they were, which is null on a fresh instance.
            if (!File.Exists(filePath))
            {
                MessageBox.Show("Failed to open the file: " + filePath);
                return;
            }

            using (var sr = new StreamReader(filePath))
            {
                // Blank lines are dropped here; a line of only spaces survives, and after Trim it
                // splits into one empty token that matches no keyword below.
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
                                // TryParse leaves 0 for a number it cannot read, so a bad
                                // coordinate becomes 0 rather than an error; a line with fewer
                                // than three numbers throws on the missing token.
                                float.TryParse(list[1], out x);
                                float.TryParse(list[2], out y);
                                float.TryParse(list[3], out z);
                                _VertexDatas.Add(new Vector3(x, y, z));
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

                                // Only tokens 1 to 3 are read, so a quad keeps just its first
                                // triangle. Example: "f 1/2/3 4/5/6 7/8/9" gives positions 0,3,6,
                                // texture indices 1,4,7 and normals 2,5,8.
                                for (int j = 1; j < 4; j++)
                                {
                                    string[] vals = list[j].Split('/');
                                    ind.Add(int.Parse(vals[0]) - 1);
                                    // An empty slot, as in "1//3", is skipped, so coord or norm
                                    // can hold fewer than three entries.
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

                IndexData = new int[_IndexData.Count * 3];

                int k = 0;
                for (int i = 0; i < _IndexData.Count; i++)
                {
                    IndexData[k++] = _IndexData[i][0];
                    IndexData[k++] = _IndexData[i][1];
                    IndexData[k++] = _IndexData[i][2];
                }

                // These are flattened only from the slots present, so TexIndex and NormIndex can
                // be shorter than IndexData and need not line up with it corner by corner.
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

                VertexData = new Vector3[_VertexDatas.Count];
                for (int i = 0; i < _VertexDatas.Count; i++)
                {
                    VertexData[i] = _VertexDatas[i];
                }
            }
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Writes a log line through Log.Info when the instance is finalized; Dispose does nothing.
        /// </summary>
        ~Test()
        {
            Log.Info("Model ~");
        }
    }
}
