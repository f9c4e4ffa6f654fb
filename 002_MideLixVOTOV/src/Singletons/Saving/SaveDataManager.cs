using System.IO;
using Newtonsoft.Json;
using UnityEngine;

#if UNITY_EDITOR && ODIN_INSPECTOR
using Sirenix.Serialization;
using Sirenix.OdinInspector;
#endif

namespace MideLix.VOTOV.Singletons.Saving
{
    public static class SaveDataManager
    {
        public static void SaveData(SavedGameData sgd, string filePath)
        {
            var path = Application.persistentDataPath;
            var fullPath =
                $"{path}{Path.DirectorySeparatorChar}{filePath}";

            var json = JsonConvert.SerializeObject(sgd);
            File.WriteAllText(fullPath, json);
        }

        public static SavedGameData LoadData(string filePath)
        {
            var path = Application.persistentDataPath;
            var fullPath =
                $"{path}{Path.DirectorySeparatorChar}{filePath}";
            
            if (File.Exists(fullPath))
            {
                var json = File.ReadAllText(fullPath);

                try
                {
                    return JsonConvert.DeserializeObject<SavedGameData>(json);
                }
                catch (JsonException)
                {
                    return null;
                }
            }

            return null;
        }
        
        public static void DeleteFile(string filePath)
        {
            var path = Application.persistentDataPath;
            var fullPath =
                $"{path}{Path.DirectorySeparatorChar}{filePath}";

            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }
    }
}
