using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Meldera.Extensibility.ApiClient
{
    [DebuggerDisplay("{" + nameof(Method) + "} - {" + nameof(RequestUri) + "}")]
    public class ApiRequest
    {
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ApiRequest()
        {
            Method = "GET";

            AddHeader("request-type", "api");
            AddHeader("response-type", "application/json");
        }

        public Uri RequestUri { get; set; }

        public string Method { get; set; }

        public string ContentType { get; set; }

        public void AddHeader(string name, string value)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var isBlank = string.IsNullOrWhiteSpace(value);
            if (_headers.ContainsKey(name))
            {
                if (isBlank)
                {
                    _headers.Remove(name);
                }
                else
                {
                    _headers[name] = value;
                }
            }
            else if (!isBlank)
            {
                _headers.Add(name, value);
            }
        }

        public List<KeyValuePair<string, string>> GetHeaders()
        {
            return _headers.Select(h => new KeyValuePair<string, string>(h.Key, h.Value)).ToList();
        }

        public string RequestData { get; set; }
    }
}
