// Stands in for the native Firebase remote-config class com.privacy.sdk.FirebaseManager, which
// FireBaseController reaches through AndroidJavaClass. No server: the keys are answered from the
// settings file StreamingAssets/remoteConfig.json (read on every call); a missing key answers "".
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NativeSdk
{
    [JavaClass("com.privacy.sdk.FirebaseManager")]
    public class FirebaseManager
    {
        static FirebaseManager instance;

        static string FilePath => Path.Combine(Application.streamingAssetsPath, "remoteConfig.json");

        public static FirebaseManager getInstance(object context)
        {
            return instance ??= new FirebaseManager();
        }

        public bool isRemoteConfigActivateFetched()
        {
            return Load() != null;
        }

        public string getRemoteConfig(string key)
        {
            var value = Load()?[key];
            if (value == null || value.Type == JTokenType.Null)
            {
                return "";
            }
            return value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
        }

        public string getInitConfig()
        {
            return File.Exists(FilePath) ? File.ReadAllText(FilePath) : "";
        }

        static JObject Load()
        {
            if (!File.Exists(FilePath))
            {
                return null;
            }
            using var reader = new JsonTextReader(new StringReader(File.ReadAllText(FilePath)))
            {
                DateParseHandling = DateParseHandling.None
            };
            return JObject.Load(reader);
        }
    }
}
