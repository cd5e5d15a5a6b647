/*
 * Measures the time from a Restart call to each read of Elapsed.
 */
using System.Diagnostics;
using System;

namespace Meldera.Extensibility.ApiClient.Internals
{
   internal class ClientStopwatch : IClientStopwatch
   {
      private Stopwatch _stopwatch;

      public void Restart()
      {
         _stopwatch = Stopwatch.StartNew();
      }

      /// <summary>
      /// Null until Restart is first called; each Restart replaces the stopwatch, so timing starts
      /// again from zero.
      /// </summary>
      public TimeSpan? Elapsed
      {
         get
         {
            return _stopwatch == null ? (TimeSpan?) null : _stopwatch.Elapsed;
         }
      }
   }
}
