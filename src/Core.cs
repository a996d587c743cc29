/*
 * Dispose releases nothing; the finalizer, never suppressed, only logs on collection.
 */
using System;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace BusEngine
{
  public class Core : IDisposable
  {
    public void Dispose()
    {

    }
    ~Core()
    {
      Log.Info("Core ~");
    }


  }
}
