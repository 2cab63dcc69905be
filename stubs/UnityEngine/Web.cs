// Stand-in for the Unity engine (see Scene.cs): web requests, JSON and the Android bridge. WWW
// makes a real HTTP request, finished before its constructor returns, so a coroutine that yields
// it goes on in the next frame. The Android activity is a host that is not here: its calls are
// printed, one line each, so a run shows what reached the phone app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>A GET without a form, else a url-encoded POST of the form's fields.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();

        public string text { get; } = string.Empty;

        /// <summary>Set on a transport error or a status that is not a success.</summary>
        public string error { get; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                using (HttpResponseMessage response = (form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields))).GetAwaiter().GetResult())
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>The response is already released in the constructor.</summary>
        public void Dispose() { }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string objectName;

        internal AndroidJavaObject(string objectName) { this.objectName = objectName; }

        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine(objectName + ": " + string.Join(" ", new[] { methodName }.Concat(args.Select(a => a is byte[] ? "byte[" + ((byte[])a).Length + "]" : a))));
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
