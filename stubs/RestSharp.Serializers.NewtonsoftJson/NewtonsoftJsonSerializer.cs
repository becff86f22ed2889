// Stand-in for the RestSharp.Serializers.NewtonsoftJson package of RestSharp 106, which is not
// served here: the UseNewtonsoftJson extensions that the project calls, serializing request bodies
// and deserializing responses with Newtonsoft.Json.
using Newtonsoft.Json;
using RestSharp.Serialization;

namespace RestSharp.Serializers.NewtonsoftJson
{
    public class JsonNetSerializer : IRestSerializer
    {
        private readonly JsonSerializerSettings _settings;

        public JsonNetSerializer(JsonSerializerSettings settings = null)
        {
            // Without settings this stub serializes with Newtonsoft's own defaults, keeping
            // property names as declared and writing nulls. The package's defaults use camel-case
            // names and leave nulls out.
            _settings = settings ?? new JsonSerializerSettings();
        }

        public string[] SupportedContentTypes { get; } =
        {
            "application/json", "text/json", "text/x-json", "text/javascript", "*+json"
        };

        public DataFormat DataFormat => DataFormat.Json;

        public string ContentType { get; set; } = "application/json";

        public string Serialize(object obj) => obj == null ? null : JsonConvert.SerializeObject(obj, _settings);

        public string Serialize(Parameter parameter) => Serialize(parameter.Value);

        public T Deserialize<T>(IRestResponse response) =>
            string.IsNullOrEmpty(response.Content) ? default : JsonConvert.DeserializeObject<T>(response.Content, _settings);
    }

    public static class RestClientExtensions
    {
        public static IRestClient UseNewtonsoftJson(this IRestClient client) =>
            client.UseSerializer(() => new JsonNetSerializer());

        public static IRestClient UseNewtonsoftJson(this IRestClient client, JsonSerializerSettings settings) =>
            client.UseSerializer(() => new JsonNetSerializer(settings));
    }
}
