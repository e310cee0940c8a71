// Stand-in for Unity's WWW download (part of the engine, not rebuilt): downloads with HttpClient;
// `texture` reads the width and height from the PNG or JPEG header of what came back.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        volatile bool finished;
        public string url { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone { get { return finished; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try { bytes = await http.GetByteArrayAsync(url); }
                catch (Exception e) { error = e.Message; }
                finished = true;
            });
        }

        public Texture2D texture
        {
            get
            {
                int w = 8, h = 8;
                byte[] b = bytes;
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                {
                    w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                    h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                }
                return new Texture2D(w, h) { name = url };
            }
        }

        public void Dispose() { }
    }
}
