// Stands in for MvvmCross (MvvmCross.Base text serializer contracts and MvvmCross.Plugin.Json):
// JSON handed on to Newtonsoft.Json.
using System.Collections.Generic;
using MvvmCross.Plugin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MvvmCross.Base
{
    public interface IMvxTextSerializer
    {
        T DeserializeObject<T>(string inputText);
        string SerializeObject(object toSerialise);
    }

    public interface IMvxJsonConverter : IMvxTextSerializer
    {
    }
}

namespace MvvmCross.Plugin.Json
{
    public class MvxJsonConverter : MvvmCross.Base.IMvxJsonConverter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = new List<JsonConverter> { new StringEnumConverter() },
            DateFormatHandling = DateFormatHandling.IsoDateFormat
        };

        public T DeserializeObject<T>(string inputText) => JsonConvert.DeserializeObject<T>(inputText, Settings);

        public string SerializeObject(object toSerialise) => JsonConvert.SerializeObject(toSerialise, Formatting.None, Settings);
    }

    /// <summary>Registers MvxJsonConverter as IMvxJsonConverter / IMvxTextSerializer.</summary>
    public class MvxJsonPlugin : IMvxPlugin
    {
        public void Load()
        {
            var converter = new MvxJsonConverter();
            Mvx.IoCProvider.RegisterSingleton<MvvmCross.Base.IMvxJsonConverter>(converter);
            Mvx.IoCProvider.RegisterSingleton<MvvmCross.Base.IMvxTextSerializer>(converter);
        }
    }
}
