// Stand-in for Photon's LoadBalancing client connection: a TCP link to the server stand-in (stubs/PhotonServer), one JSON object a line.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Connects and reads on a background thread; each message, and at the end null (failed or
    /// lost), is handed to the main thread in a later frame.
    /// </summary>
    internal class ServerConnection
    {
        private readonly TcpClient _tcp = new TcpClient();
        private StreamWriter _writer;

        public string Error;

        public ServerConnection(string aAddress, Action<ServerConnection, JObject> aReceive)
        {
            new Thread(() => Run(aAddress, aReceive)) { IsBackground = true }.Start();
        }

        private void Run(string aAddress, Action<ServerConnection, JObject> aReceive)
        {
            try
            {
                var colon = aAddress.LastIndexOf(':');
                _tcp.Connect(aAddress.Substring(0, colon), int.Parse(aAddress.Substring(colon + 1)));
                _writer = new StreamWriter(_tcp.GetStream()) { AutoFlush = true };
                var reader = new StreamReader(_tcp.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var message = JObject.Parse(line);
                    Engine.RunOnMainThread(() => aReceive(this, message));
                }
                Error = "closed by the server";
            }
            catch (Exception e)
            {
                Error = e.Message;
            }
            Engine.RunOnMainThread(() => aReceive(this, null));
        }

        public void Send(JObject aMessage)
        {
            try
            {
                _writer.WriteLine(aMessage.ToString(Formatting.None));
            }
            catch (Exception)
            {
                // A lost connection is reported by the reader thread.
            }
        }

        public void Close()
        {
            _tcp.Close();
        }
    }
}
