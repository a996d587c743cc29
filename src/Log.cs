/*
 * Writes each message as one line to whatever Console.Out currently is.
 */
using System;

namespace BusEngine
{
  public static class Log
  {
    public static void Info(string message)
    {
      Console.WriteLine(message);
    }
  }
}
