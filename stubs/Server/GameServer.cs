// Stand-in for the game's server: an HttpListener on 127.0.0.1 that answers the game's requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MelrevexServer
{
    /// <summary>
    /// The game POSTs url-encoded forms to Url + request name and reads a JSON body whose "status"
    /// string carries the result; the HTTP status is 200 for every known request. Store data,
    /// the private key and the blank image sit beside this assembly; the records live in
    /// server_state.json in the data folder, and a store.json there replaces the one beside.
    /// </summary>
    public sealed partial class GameServer : IDisposable
    {
        private readonly int port;
        private readonly string filesFolder;
        private readonly StoreData store;
        private readonly ScoreCipher cipher;
        private readonly object gate = new object();
        private ServerState state;
        private HttpListener listener;
        private Task loop;

        public GameServer(int port, string dataFolder)
        {
            this.port = port;
            Directory.CreateDirectory(dataFolder);
            StatePath = Path.Combine(dataFolder, "server_state.json");
            filesFolder = Path.GetDirectoryName(typeof(GameServer).Assembly.Location);
            string storePath = Path.Combine(dataFolder, "store.json");
            store = StoreData.Load(File.Exists(storePath) ? storePath : Path.Combine(filesFolder, "store.json"));
            cipher = new ScoreCipher(File.ReadAllText(Path.Combine(filesFolder, "server_key.pem")));
            state = ServerState.Load(StatePath);
        }

        /// <summary>
        /// The address the game's server settings point at, ending in "/".
        /// </summary>
        public string Url
        {
            get { return "http://127.0.0.1:" + port + "/"; }
        }

        public string StatePath { get; }

        /// <summary>
        /// A loopback port that is free at the moment of the call.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            loop = Task.Run(Listen);
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }

            listener.Close();
            loop.Wait();
            listener = null;
        }

        public void Dispose()
        {
            Stop();
            cipher.Dispose();
        }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                Serve(context);
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string name = context.Request.Url.AbsolutePath.Trim('/');
                if (context.Request.HttpMethod == "POST")
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }

                    object reply;
                    lock (gate)
                    {
                        reply = Answer(name, FormReader.Parse(body));
                        if (reply != null)
                        {
                            state.Save(StatePath);
                        }
                    }

                    if (reply == null)
                    {
                        Write(response, 404, "text/plain", Encoding.UTF8.GetBytes("Unknown request: " + name));
                    }
                    else
                    {
                        Write(response, 200, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply)));
                    }
                }
                else
                {
                    ServeGet(response, name);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Server stand-in: " + ex);
                Write(response, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
            }
        }

        /// <summary>
        /// GET serves the phone-number lookup, the images named in the store data and its pages.
        /// </summary>
        private void ServeGet(HttpListenerResponse response, string name)
        {
            if (name == "msisdn")
            {
                Write(response, 200, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MsisdnLookup())));
            }
            else if (IsStoreImage(name))
            {
                Write(response, 200, "image/png", File.ReadAllBytes(Path.Combine(filesFolder, name)));
            }
            else if (store.pages.ContainsKey(name))
            {
                Write(response, 200, "text/plain", Encoding.UTF8.GetBytes(store.pages[name]));
            }
            else
            {
                Write(response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found: " + name));
            }
        }

        private bool IsStoreImage(string name)
        {
            List<AdEntry> ads = new List<AdEntry>(store.banners);
            ads.AddRange(store.popups);
            return ads.Exists(x => x.image == name) || store.prizes.Exists(x => x.image == name || (x.options != null && x.options.Exists(o => o.image == name)));
        }

        private static void Write(HttpListenerResponse response, int code, string type, byte[] body)
        {
            response.StatusCode = code;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
