using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using MideLix.VOTOV.Helpers;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Logic.Tiles;

#if UNITY_EDITOR && ODIN_INSPECTOR
using Sirenix.Serialization;
using Sirenix.OdinInspector;
#endif

namespace MideLix.VOTOV.Singletons.Saving
{
    [Serializable]
    public class SavedGameData
    {
        public Dictionary<string, string> SavedData = new();

        private static readonly DefaultSerializationBinder typeNameBinder = new();

        public void SetValue<T>(string key, T value)
        {
            var serializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            };

            SavedData[key] = JsonConvert.SerializeObject(value, serializerSettings);
        }

        public T GetValue<T>(string key)
        {
            if (SavedData.ContainsKey(key))
            {
                var serializerSettings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto
                };
                EnsureKnownTypeNames(SavedData[key]);
                return JsonConvert.DeserializeObject<T>(SavedData[key], serializerSettings);
            }

            return default;
        }

        private static void EnsureKnownTypeNames(string json)
        {
            if (JToken.Parse(json) is not JContainer root) return;

            foreach (var property in root.DescendantsAndSelf().OfType<JProperty>().Where(p => p.Name == "$type"))
            {
                if (property.Value.Type != JTokenType.String ||
                    !IsKnownType(ResolveTypeName((string)property.Value)))
                    throw new JsonSerializationException($"Type '{property.Value}' is not allowed in saved data.");
            }
        }

        private static Type ResolveTypeName(string name)
        {
            var depth = 0;
            for (var i = 0; i < name.Length; i++)
            {
                switch (name[i])
                {
                    case '[': depth++; break;
                    case ']': depth--; break;
                    case ',' when depth == 0:
                        return typeNameBinder.BindToType(name.Substring(i + 1).Trim(), name.Substring(0, i).Trim());
                }
            }

            return typeNameBinder.BindToType(null, name.Trim());
        }

        private static bool IsKnownType(Type type)
        {
            if (type.IsArray) return IsKnownType(type.GetElementType());
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
                return IsKnownType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsKnownType);

            return type.Assembly == typeof(SavedGameData).Assembly || type.IsPrimitive || type.IsEnum ||
                   type == typeof(string) || type == typeof(decimal) ||
                   type.Namespace == "System.Collections.Generic";
        }

        public bool Contains(string key)
        {
            if (SavedData.ContainsKey(key)) return true;
            return false;
        }

        public void RemoveValue(string key)
        {
            if (SavedData.ContainsKey(key))
            {
                SavedData.Remove(key);
            }
        }
    }
}
