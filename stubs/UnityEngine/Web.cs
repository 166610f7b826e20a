// Stand-ins for Unity's JsonUtility (handed on to Newtonsoft.Json with Unity's field rules) and WWW
// (a real HTTP GET; the device being offline fails it).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    .Cast<MemberInfo>()
                    .ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver()
        };

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        }

        // Malformed JSON throws ArgumentException, as Unity's does.
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, _settings);
            }
            catch (JsonException exception)
            {
                throw new ArgumentException("JSON parse error: " + exception.Message, exception);
            }
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// The request runs synchronously inside the constructor and can block for up to five
        /// seconds. Unity's WWW instead starts the download and completes it over later frames.
        /// </summary>
        public WWW(string url)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 5000;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    text = reader.ReadToEnd();
                }
            }
            catch (WebException exception)
            {
                var response = exception.Response as HttpWebResponse;
                error = response != null ? (int)response.StatusCode + " " + response.StatusDescription : exception.Message;
            }
            catch (Exception exception)
            {
                error = exception.Message;
            }
        }

        public string text { get; private set; }
        public string error { get; private set; }

        // The request is made when the WWW is created, so it is done at once.
        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        /// <summary>
        /// This stub's Dispose does nothing. Unity's Dispose also aborts a download still in
        /// progress, which cannot happen here because the request has already finished.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
