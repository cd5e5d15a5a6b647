using System;
using System.Net;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Exceptions;
using Meldera.Extensibility.ApiClient.Internals;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Keeps a valid access token in the tokens storage: reuses the stored one while it lives long enough, else makes a new one.
    /// </summary>
    internal class TokenUpdater
    {
        private readonly ITokensStorage _tokensStorage;
        private readonly IClientTimeProvider _timeProvider;
        private readonly IClientStopwatch _stopwatch;
        private readonly TimeSpan _minimumTokenLifetime;
        private readonly MelderaClientType _clientType;

        public TokenUpdater(ITokensStorage tokensStorage, IClientTimeProvider timeProvider, IClientStopwatch stopwatch,
            TimeSpan minimumTokenLifetime, MelderaClientType clientType)
        {
            _tokensStorage = tokensStorage;
            _timeProvider = timeProvider;
            _stopwatch = stopwatch;
            _minimumTokenLifetime = minimumTokenLifetime;
            _clientType = clientType;
        }

        /// <summary>
        /// Returns the stored token while it has more than the minimum lifetime left; else makes one with
        /// <paramref name="createNewToken"/> from the stored one, stores and returns it.
        /// </summary>
        /// <exception cref="MelderaApiAccessRevokedException">The token server refused to refresh an external application's token.</exception>
        public async Task<MelderaAccessToken> GetValidAccessTokenAsync(Func<MelderaAccessToken, Task<MelderaAccessToken>> createNewToken)
        {
            // This class takes no lock; only callers going through the client's _tokenLocker check
            // and replace the stored token one at a time.
            var existentToken = _tokensStorage.GetToken();
            // Reused only while the remaining lifetime is strictly greater than the minimum. With
            // ExpiresIn 3600 and a five-minute minimum, the token is reused up to 55 minutes after
            // retrieval.
            if (existentToken != null &&
                existentToken.AccessTokenRetrieveDateUtc.AddSeconds(existentToken.ExpiresIn) - _timeProvider.UtcNow > _minimumTokenLifetime)
            {
                return existentToken;
            }

            MelderaAccessToken newToken;
            // Started just before the request so that Elapsed covers the whole round trip to the
            // token server.
            _stopwatch.Restart();
            try
            {
                newToken = await createNewToken(existentToken).ConfigureAwait(false);
            }
            catch (MelderaApiException x) when (_clientType == MelderaClientType.External && x.HttpStatusCode == HttpStatusCode.BadRequest)
            {
                throw new MelderaApiAccessRevokedException(x);
            }

            // The token's lifetime runs from when the server issued it, not from when its answer was read
            newToken.AccessTokenRetrieveDateUtc -= _stopwatch.Elapsed ?? TimeSpan.Zero;
            // The token is stored after the shift, so the next lifetime check uses the earlier
            // retrieval time.
            _tokensStorage.SaveToken(newToken);
            return newToken;
        }
    }
}
