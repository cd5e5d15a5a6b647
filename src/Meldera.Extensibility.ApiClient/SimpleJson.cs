using Newtonsoft.Json;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Turns the API's entities into JSON and back, over Newtonsoft.Json.
    /// </summary>
    public static class SimpleJson
    {
        /// <summary>
        /// Serializes an object to JSON.
        /// </summary>
        public static string SerializeObject(object obj)
        {
            // Uses Newtonsoft's default settings; a null object gives the text "null".
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Deserializes JSON to an object of type <typeparamref name="T"/>.
        /// </summary>
        public static T DeserializeObject<T>(string json)
        {
            // Default settings are used, so member-name matching follows Newtonsoft's defaults.
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
