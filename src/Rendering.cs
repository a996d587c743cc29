/*
 * Rendering holds nothing; Dispose is empty, and finalization only logs.
 */
using System;

namespace BusEngine
{
    public class Rendering : IDisposable
    {

        public void Dispose() { }

        /// <summary>
        /// Runs on garbage collection, since Dispose never suppresses finalization.
        /// </summary>
        ~Rendering()
        {
            Log.Info("Rendering ~");
        }
    }
}
