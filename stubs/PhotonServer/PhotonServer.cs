// Stand-in for the Photon cloud: a room server on 127.0.0.1 for the Photon client stand-in (stubs/Photon), one JSON object a line over TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

public static class PhotonServer
{
    private class Client
    {
        public string Id;
        public StreamWriter Writer;
        public Room Room;
    }

    private class Room
    {
        public string Name;
        public int MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
        public JsonObject LobbyProperties;
        public List<Client> Members = new List<Client>();
        public Client Master;
        public List<JsonObject> SceneObjects = new List<JsonObject>();
    }

    private static readonly object Lock = new object();
    // Oldest first, so a random join fills the oldest room that matches.
    private static readonly List<Room> Rooms = new List<Room>();
    // The one SQL lobby filter form the game sends: "(C0 BETWEEN 1300 AND 1700)".
    private static readonly Regex SqlFilter = new Regex(@"^\((C\d) BETWEEN (-?\d+) AND (-?\d+)\)$");

    public static void Main(string[] aArgs)
    {
        var port = aArgs.Length > 0 ? int.Parse(aArgs[0]) : 5055;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Photon server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            var tcp = listener.AcceptTcpClient();
            new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
        }
    }

    private static void Serve(TcpClient aTcp)
    {
        var client = new Client { Id = Guid.NewGuid().ToString(), Writer = new StreamWriter(aTcp.GetStream()) { AutoFlush = true } };
        Console.WriteLine("client " + client.Id + " connected");
        lock (Lock) Send(client, new JsonObject { ["op"] = "welcome", ["id"] = client.Id });
        try
        {
            var reader = new StreamReader(aTcp.GetStream());
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var message = JsonNode.Parse(line).AsObject();
                lock (Lock) Handle(client, message);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("client " + client.Id + ": " + e.Message);
        }
        lock (Lock) Leave(client);
        aTcp.Close();
        Console.WriteLine("client " + client.Id + " disconnected");
    }

    private static void Handle(Client aClient, JsonObject aMessage)
    {
        Room room;
        var op = (string)aMessage["op"];
        // Room messages sent just before a leave reach the server after it.
        if (aClient.Room == null && (op == "room" || op == "rpc" || op == "instantiate")) return;
        switch (op)
        {
            case "join_random":
                var max = (int)aMessage["max"];
                var filter = (string)aMessage["filter"];
                room = Rooms.Find(r => r.IsOpen && r.IsVisible && (max == 0 || r.MaxPlayers == max)
                    && (r.MaxPlayers == 0 || r.Members.Count < r.MaxPlayers) && Matches(filter, r.LobbyProperties));
                if (room == null || aClient.Room != null)
                    Send(aClient, new JsonObject { ["op"] = "join_random_failed", ["code"] = 32760, ["msg"] = "No match found" });
                else
                    Join(aClient, room, false);
                break;
            case "create":
                var name = (string)aMessage["name"] ?? Guid.NewGuid().ToString();
                if (Rooms.Exists(r => r.Name == name) || aClient.Room != null)
                {
                    Send(aClient, new JsonObject { ["op"] = "create_failed", ["code"] = 32766, ["msg"] = "A game with the specified id already exist." });
                    break;
                }
                room = new Room { Name = name, MaxPlayers = (int)aMessage["max"], LobbyProperties = aMessage["props"].AsObject() };
                Rooms.Add(room);
                Console.WriteLine("room " + name + " created");
                Join(aClient, room, true);
                break;
            case "leave":
                Leave(aClient);
                Send(aClient, new JsonObject { ["op"] = "left" });
                break;
            case "room":
                aClient.Room.IsOpen = (bool)aMessage["open"];
                aClient.Room.IsVisible = (bool)aMessage["visible"];
                break;
            case "rpc":
                // "all" sends it back to the sender too.
                foreach (var member in aClient.Room.Members)
                {
                    if (member != aClient || (bool)aMessage["all"]) Send(member, aMessage);
                }
                break;
            case "instantiate":
                // The sender has made its own copy; later joiners get the room's copies on joining.
                aClient.Room.SceneObjects.Add(aMessage);
                foreach (var member in aClient.Room.Members)
                {
                    if (member != aClient) Send(member, aMessage);
                }
                break;
        }
    }

    private static bool Matches(string aFilter, JsonObject aLobbyProperties)
    {
        if (string.IsNullOrEmpty(aFilter)) return true;
        var match = SqlFilter.Match(aFilter);
        // A filter in any other form matches no room here, where Photon's SQL lobby would evaluate
        // other SQL conditions as well.
        if (!match.Success || aLobbyProperties[match.Groups[1].Value] == null) return false;
        var value = (double)aLobbyProperties[match.Groups[1].Value];
        return value >= double.Parse(match.Groups[2].Value) && value <= double.Parse(match.Groups[3].Value);
    }

    private static void Join(Client aClient, Room aRoom, bool aCreated)
    {
        foreach (var member in aRoom.Members)
        {
            Send(member, new JsonObject { ["op"] = "player_joined", ["id"] = aClient.Id });
        }
        aRoom.Members.Add(aClient);
        aRoom.Master = aRoom.Master ?? aClient;
        aClient.Room = aRoom;
        Console.WriteLine("client " + aClient.Id + " joined room " + aRoom.Name);

        var players = new JsonArray();
        aRoom.Members.ForEach(m => players.Add(m.Id));
        var sceneObjects = new JsonArray();
        aRoom.SceneObjects.ForEach(o => sceneObjects.Add(o.DeepClone()));
        Send(aClient, new JsonObject
        {
            ["op"] = "joined", ["created"] = aCreated, ["name"] = aRoom.Name, ["max"] = aRoom.MaxPlayers,
            ["players"] = players, ["master"] = aRoom.Master.Id, ["objects"] = sceneObjects
        });
    }

    /// <summary>
    /// Takes the client out of its room: the others hear of it, the master role passes to the
    /// longest member, and an empty room is gone.
    /// </summary>
    private static void Leave(Client aClient)
    {
        var room = aClient.Room;
        if (room == null) return;
        aClient.Room = null;
        room.Members.Remove(aClient);
        Console.WriteLine("client " + aClient.Id + " left room " + room.Name);
        if (room.Members.Count == 0)
        {
            Rooms.Remove(room);
            return;
        }
        if (room.Master == aClient) room.Master = room.Members[0];
        foreach (var member in room.Members)
        {
            Send(member, new JsonObject { ["op"] = "player_left", ["id"] = aClient.Id, ["master"] = room.Master.Id });
        }
    }

    /// <summary>
    /// Every message carries the number of rooms, which the client shows as countOfRooms.
    /// </summary>
    private static void Send(Client aClient, JsonObject aMessage)
    {
        // Photon reports the room count in periodic app statistics from its master server, not
        // with every message as here.
        aMessage["rooms"] = Rooms.Count;
        try
        {
            aClient.Writer.WriteLine(aMessage.ToJsonString());
        }
        catch (Exception)
        {
            // A client that went away is dropped by its own reader thread.
        }
    }
}
