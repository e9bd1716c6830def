// Stands in for RestSharp.Serializers.NewtonsoftJson (the served package targets RestSharp 108; the app uses
// RestSharp 113): a RestSharp serializer over Newtonsoft.Json with the settings the caller passes, and
// SerializerConfig.UseNewtonsoftJson to plug it in.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RestSharp.Serializers.NewtonsoftJson
{
    public class JsonNetSerializer : IRestSerializer, ISerializer, IDeserializer
    {
        /// <summary>The settings used when the caller passes none.</summary>
        public static readonly JsonSerializerSettings DefaultSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            DefaultValueHandling = DefaultValueHandling.Include,
            TypeNameHandling = TypeNameHandling.None,
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.None,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        private readonly JsonSerializer _serializer;

        public JsonNetSerializer() : this(DefaultSettings) { }

        public JsonNetSerializer(JsonSerializerSettings settings)
        {
            _serializer = JsonSerializer.Create(settings ?? DefaultSettings);
        }

        public string Serialize(object obj)
        {
            if (obj == null) return null;
            using var writer = new StringWriter();
            using var jsonWriter = new JsonTextWriter(writer);
            _serializer.Serialize(jsonWriter, obj, obj.GetType());
            return writer.ToString();
        }

        public string Serialize(Parameter bodyParameter) => Serialize(bodyParameter?.Value);

        public T Deserialize<T>(RestResponse response)
        {
            if (response.Content == null) return default;
            using var reader = new JsonTextReader(new StringReader(response.Content));
            return _serializer.Deserialize<T>(reader);
        }

        public ContentType ContentType { get; set; } = ContentType.Json;

        public ISerializer Serializer => this;

        public IDeserializer Deserializer => this;

        public DataFormat DataFormat => DataFormat.Json;

        public string[] AcceptedContentTypes => ContentType.JsonAccept;

        public SupportsContentType SupportsContentType => contentType => contentType.Value.EndsWith("json", StringComparison.InvariantCultureIgnoreCase);
    }

    public static class RestClientExtensions
    {
        /// <summary>Makes the client (de)serialize JSON with Newtonsoft.Json, using these settings (or JsonNetSerializer.DefaultSettings).</summary>
        public static SerializerConfig UseNewtonsoftJson(this SerializerConfig config, JsonSerializerSettings settings = null)
        {
            return config.UseSerializer(() => new JsonNetSerializer(settings));
        }
    }
}
