// Stand-in for Save Game Free (BayatGames.SaveGameFree.SaveGame): each identifier is one JSON file
// under Application.persistentDataPath; UnityEngine.Object fields are stored by name. Not the package's code.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.StandIn;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new ByNameFactory() } };

        /// <summary>The identifier escaped into one safe, distinct file name.</summary>
        static string FileOf(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, Uri.EscapeDataString(identifier) + ".json");
        }

        public static void Save<T>(string identifier, T obj)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FileOf(identifier), JsonSerializer.Serialize(obj, options));
        }

        public static T Load<T>(string identifier, T defaultValue)
        {
            var file = FileOf(identifier);
            if (!File.Exists(file)) return defaultValue;
            var value = JsonSerializer.Deserialize<T>(File.ReadAllText(file), options);
            return value == null ? defaultValue : value;
        }


        class ByNameFactory : JsonConverterFactory
        {
            public override bool CanConvert(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t); }
            public override JsonConverter CreateConverter(Type t, JsonSerializerOptions o)
            {
                return (JsonConverter)Activator.CreateInstance(typeof(ByName<>).MakeGenericType(t));
            }
        }
        /// <summary>Writes an object's name; reads back the stand-in's placeholder of that name.</summary>
        class ByName<T> : JsonConverter<T> where T : UnityEngine.Object
        {
            public override T Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
            {
                return r.TokenType == JsonTokenType.Null ? null : (T)Assets.Placeholder(t, r.GetString());
            }
            public override void Write(Utf8JsonWriter w, T v, JsonSerializerOptions o)
            {
                if (v == null) w.WriteNullValue(); else w.WriteStringValue(v.name);
            }
        }
    }
}
