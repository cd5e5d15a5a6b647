/*
 * Carries a request and its response once that request has completed.
 */
using System;

namespace Meldera.Extensibility.ApiClient
{
    public class ApiRequestCompletedEventArgs : EventArgs
    {
        public ApiRequest Request { get; set; }

        public ApiResponse Response { get; set; }
    }
}
