/*
 * Reports the current UTC time, reading DateTime.UtcNow afresh on every access with nothing
 * cached.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Internals
{
    internal class ClientTimeProvider : IClientTimeProvider
   {
      public DateTime UtcNow
      {
         get
         {
            return DateTime.UtcNow;
         }
      }
   }
}
