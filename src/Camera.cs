/*
 * Empty disposable; its finalizer only logs when the garbage collector reclaims it.
 */
using System;
using OpenTK;

namespace BusEngine
{
  public class Camera : IDisposable
  {
    public void Dispose()
    {

    }
    ~Camera()
    {
      Log.Info("Camera ~");
    }

  }
}
