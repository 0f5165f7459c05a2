using System;
using Newtonsoft.Json;

namespace Nornevik.Util.Serialization
{
    /// <summary>
    /// Json.NET converter that writes an enum as its member name and reads it from a name (case
    /// ignored) or a defined number; anything else throws <see cref="SerializationException"/>.
    /// </summary>
    public class EnumConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType.IsEnum;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = reader.Value;
            object result;
            try
            {
                result = value is string name
                    ? Enum.Parse(objectType, name, true)
                    : Enum.ToObject(objectType, Convert.ToInt64(value));
            }
            catch (Exception exception)
            {
                throw new SerializationException($"\"{value}\" is not a value of {objectType.Name}.", exception);
            }

            if (!Enum.IsDefined(objectType, result))
                throw new SerializationException($"\"{value}\" is not a value of {objectType.Name}.", null);

            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }
    }
}
