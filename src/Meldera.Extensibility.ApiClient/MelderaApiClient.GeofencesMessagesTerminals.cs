/*
 * Wraps the geofence, incoming and outgoing message, and terminal endpoints as async calls. Each
 * method builds a URL with GetUrl from an ApiMethods entry, then passes it with the caller's
 * access token to the class's shared GetAsync or PostAsync helpers and awaits the result.
 * Single-item and list reads use the same URL and differ only in passing an id or null to
 * GetAsync. Every await uses ConfigureAwait(false), so continuations do not resume on the caller's
 * synchronization context.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    ///     Meldera API Client class
    /// </summary>
    public partial class MelderaApiClient
    {
        public async Task<Entities.Geofence> GetGeofenceAsync(string accessToken, long geofenceId,
            ApiQueryParams apiQueryParams)
        {
            var apiUrl = GetUrl(ApiMethods.Geofences, apiQueryParams);
            // The geofence id goes to GetAsync as its own argument, not into the URL built here,
            // and apiQueryParams is handed to both GetUrl and GetAsync.
            return await GetAsync<Entities.Geofence>(accessToken, apiUrl, geofenceId, apiQueryParams).ConfigureAwait(false);
        }

        public async Task<Entities.Geofence[]> GetGeofencesAsync(string accessToken,
            ApiQueryParams apiQueryParams)
        {
            var apiUrl = GetUrl(ApiMethods.Geofences, apiQueryParams);
            // Null in place of an id is the only thing separating this list call from
            // GetGeofenceAsync; the response is read as Geofence[].
            return await GetAsync<Entities.Geofence[]>(accessToken, apiUrl, null, apiQueryParams).ConfigureAwait(false);
        }

        public async Task<Entities.IncomingMessage> GetIncomingMessageAsync(string accessToken, long messageId,
            ApiQueryParams apiQueryParams)
        {
            var apiUrl = GetUrl(ApiMethods.MessagesIn, apiQueryParams);
            return await GetAsync<Entities.IncomingMessage>(accessToken, apiUrl, messageId, apiQueryParams).ConfigureAwait(false);
        }

        public async Task<Entities.IncomingMessage[]> GetIncomingMessagesAsync(string accessToken,
            ApiQueryParams apiQueryParams)
        {
            var apiUrl = GetUrl(ApiMethods.MessagesIn, apiQueryParams);
            return await GetAsync<Entities.IncomingMessage[]>(accessToken, apiUrl, null, apiQueryParams).ConfigureAwait(false);
        }

         public async Task RespondToIncomingMessageAsync(string accessToken,
            Entities.IncomingMessage newMessage)
         {
             // Posts build their URL without query parameters.
             var apiUrl = GetUrl(ApiMethods.MessagesInRespond);
             // The ApiStatusResult from the post is awaited but discarded, so callers get no value
             // back, only completion of the task.
             await PostAsync<ApiStatusResult>(accessToken, apiUrl, newMessage).ConfigureAwait(false);
         }
        
        public async Task<Entities.OutgoingMessage> GetOutgoingMessageAsync(string accessToken,
           long messageId, ApiQueryParams apiQueryParams)
        {
            var apiUrl = GetUrl(ApiMethods.MessagesOut, apiQueryParams);
            return await GetAsync<Entities.OutgoingMessage>(accessToken, apiUrl, messageId, apiQueryParams).ConfigureAwait(false);
        }

        public async Task<OutgoingMessage[]> GetOutgoingMessagesAsync(string accessToken,
            ApiQueryParams apiQueryParams)
        {
            var apiUrl = GetUrl(ApiMethods.MessagesOut, apiQueryParams);
            return await GetAsync<Entities.OutgoingMessage[]>(accessToken, apiUrl, null, apiQueryParams).ConfigureAwait(false);
        }
        
        public async Task UploadOutgoingMessageAsync(string accessToken,
            OutgoingMessage newMessage)
        {
            var apiUrl = GetUrl(ApiMethods.MessagesOutUpload);
            // Works like RespondToIncomingMessageAsync, but posts to the MessagesOutUpload entry.
            await PostAsync<ApiStatusResult>(accessToken, apiUrl, newMessage).ConfigureAwait(false);
        }

        public async Task<Entities.Terminal> AddTerminalAsync(string accessToken, Entities.Terminal newTerminal)
        {
            var apiUrl = GetUrl(ApiMethods.Terminals);
            // Unlike the message posts, the post's response is typed as Terminal and returned to
            // the caller.
            return await PostAsync<Entities.Terminal>(accessToken, apiUrl, newTerminal).ConfigureAwait(false);            
        }

        public async Task<Entities.Terminal> GetTerminalAsync(string accessToken, long terminalId,
            ApiQueryParams apiQueryParams)
        {
            var apiUrl = GetUrl(ApiMethods.Terminals, apiQueryParams);
            // Same pattern as the other single-item reads, with the terminal id passed separately
            // to GetAsync.
            return await GetAsync<Entities.Terminal>(accessToken, apiUrl, terminalId, apiQueryParams).ConfigureAwait(false);
        }
    }
}
