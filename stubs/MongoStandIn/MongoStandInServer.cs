// Stand-in for a MongoDB server: an in-memory server that speaks the wire protocol to the real
// MongoDB.Driver on 127.0.0.1. The first isMaster comes as OP_QUERY (answered with OP_REPLY),
// then OP_MSG. Commands: hello/isMaster, buildInfo, ping, insert, find, update, aggregate,
// endSessions, killCursors; anything else is logged and refused.
using System.Net;
using System.Net.Sockets;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace MongoStandIn;

public sealed class MongoStandInServer : IDisposable
{
    private const int OpReply = 1, OpQuery = 2004, OpMsg = 2013;
    private readonly TcpListener _listener;
    /// <summary>
    /// All data lives in this dictionary, keyed 'database.collection', and is lost when the process
    /// ends, where a real server persists it. Every command runs under one lock, so commands never
    /// overlap.
    /// </summary>
    private readonly Dictionary<string, List<BsonDocument>> _collections = new();
    private readonly object _lock = new();
    private int _connectionId;

    public int Port { get; }

    public MongoStandInServer(int port)
    {
#pragma warning disable CS0618
        BsonDefaults.GuidRepresentationMode = GuidRepresentationMode.V3;
#pragma warning restore CS0618
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        _ = AcceptAsync();
    }

    public void Dispose() => _listener.Stop();

    private async Task AcceptAsync()
    {
        while (true)
        {
            TcpClient client;
            try { client = await _listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            var id = Interlocked.Increment(ref _connectionId);
            _ = Task.Run(() => ServeAsync(client, id));
        }
    }

    private async Task ServeAsync(TcpClient client, int connectionId)
    {
        using var _ = client;
        var stream = client.GetStream();
        var header = new byte[16];
        try
        {
            while (true)
            {
                await stream.ReadExactlyAsync(header);
                var length = BitConverter.ToInt32(header, 0);
                var requestId = BitConverter.ToInt32(header, 4);
                var opCode = BitConverter.ToInt32(header, 12);
                var body = new byte[length - 16];
                await stream.ReadExactlyAsync(body);

                byte[] reply;
                if (opCode == OpQuery)
                {
                    var position = 4;
                    var ns = ReadCString(body, ref position);
                    position += 8;
                    var command = ReadDocument(body, ref position);
                    var result = Execute(command, ns.Split('.')[0], connectionId);
                    reply = Message(OpReply, requestId, w =>
                    {
                        w.Write(0); w.Write(0L); w.Write(0); w.Write(1);
                        w.Write(result.ToBson());
                    });
                }
                else if (opCode == OpMsg)
                {
                    var flags = BitConverter.ToInt32(body, 0);
                    // With the checksum flag set, the trailing four bytes are only skipped and
                    // never checked, whereas a real server verifies the CRC-32C.
                    var end = (flags & 1) != 0 ? body.Length - 4 : body.Length;
                    var position = 4;
                    BsonDocument command = null;
                    while (position < end)
                    {
                        if (body[position++] == 0)
                        {
                            command = ReadDocument(body, ref position);
                            continue;
                        }
                        var sectionEnd = position + BitConverter.ToInt32(body, position);
                        position += 4;
                        var documents = new BsonArray();
                        var identifier = ReadCString(body, ref position);
                        while (position < sectionEnd)
                        {
                            documents.Add(ReadDocument(body, ref position));
                        }
                        (command ??= new BsonDocument())[identifier] = documents;
                    }
                    var result = Execute(command, command.GetValue("$db", "admin").AsString, connectionId);
                    if ((flags & 2) != 0)
                    {
                        continue;
                    }
                    reply = Message(OpMsg, requestId, w =>
                    {
                        w.Write(0); w.Write((byte)0);
                        w.Write(result.ToBson());
                    });
                }
                else
                {
                    Console.Error.WriteLine($"mongo stand-in: unknown opcode {opCode}, closing the connection");
                    return;
                }
                await stream.WriteAsync(reply);
            }
        }
        catch (Exception e) when (e is EndOfStreamException or IOException or ObjectDisposedException)
        {
        }
    }

    private static byte[] Message(int opCode, int responseTo, Action<BinaryWriter> writeBody)
    {
        using var memory = new MemoryStream();
        using var writer = new BinaryWriter(memory);
        writer.Write(0); writer.Write(0); writer.Write(responseTo); writer.Write(opCode);
        writeBody(writer);
        writer.Flush();
        var bytes = memory.ToArray();
        BitConverter.GetBytes(bytes.Length).CopyTo(bytes, 0);
        return bytes;
    }

    private static string ReadCString(byte[] buffer, ref int position)
    {
        var end = Array.IndexOf(buffer, (byte)0, position);
        var text = Encoding.UTF8.GetString(buffer, position, end - position);
        position = end + 1;
        return text;
    }

    private static BsonDocument ReadDocument(byte[] buffer, ref int position)
    {
        var length = BitConverter.ToInt32(buffer, position);
        using var reader = new BsonBinaryReader(new MemoryStream(buffer, position, length));
        position += length;
        return BsonSerializer.Deserialize<BsonDocument>(reader);
    }

    private BsonDocument Execute(BsonDocument command, string database, int connectionId)
    {
        var name = command.GetElement(0).Name;
        try
        {
            lock (_lock)
            {
                switch (name.ToLowerInvariant())
                {
                    case "ismaster":
                    case "hello":
                        return new BsonDocument
                        {
                            { "helloOk", true }, { "ismaster", true }, { "isWritablePrimary", true },
                            { "maxBsonObjectSize", 16 * 1024 * 1024 }, { "maxMessageSizeBytes", 48000000 },
                            { "maxWriteBatchSize", 100000 }, { "localTime", DateTime.UtcNow },
                            { "connectionId", connectionId }, { "minWireVersion", 0 }, { "maxWireVersion", 17 },
                            { "readOnly", false }, { "ok", 1.0 }
                        };
                    case "buildinfo":
                        return new BsonDocument { { "version", "6.0.0" }, { "versionArray", new BsonArray { 6, 0, 0, 0 } }, { "ok", 1.0 } };
                    case "ping":
                    case "endsessions":
                    case "killcursors":
                        return new BsonDocument("ok", 1.0);
                    case "insert":
                        var documents = Collection(database, command);
                        var inserted = 0;
                        foreach (var document in command["documents"].AsBsonArray.Select(d => d.AsBsonDocument))
                        {
                            // Only _id is checked for duplicates, and the insert stops at the
                            // first one even when the command asks for ordered: false; a real
                            // server keeps inserting in that case and also enforces other unique
                            // indexes.
                            if (documents.Any(d => d["_id"].Equals(document["_id"])))
                            {
                                return new BsonDocument
                                {
                                    { "n", inserted }, { "ok", 1.0 },
                                    { "writeErrors", new BsonArray { new BsonDocument { { "index", inserted }, { "code", 11000 }, { "errmsg", $"E11000 duplicate key error, _id: {document["_id"]}" } } } }
                                };
                            }
                            documents.Add(document.DeepClone().AsBsonDocument);
                            inserted++;
                        }
                        return new BsonDocument { { "n", inserted }, { "ok", 1.0 } };
                    case "find":
                        return Cursor(database, command, Query.Find(Collection(database, command), command));
                    case "aggregate":
                        return Cursor(database, command, Query.Aggregate(Collection(database, command), command["pipeline"].AsBsonArray));
                    case "update":
                        var (matched, modified) = Query.Update(Collection(database, command), command["updates"].AsBsonArray);
                        return new BsonDocument { { "n", matched }, { "nModified", modified }, { "ok", 1.0 } };
                }
            }
            throw new NotSupportedException($"command '{name}'");
        }
        catch (NotSupportedException e)
        {
            Console.Error.WriteLine($"mongo stand-in: not supported: {e.Message} in {command.ToJson()}");
            return new BsonDocument { { "ok", 0.0 }, { "errmsg", $"mongo stand-in does not support {e.Message}" }, { "code", 59 } };
        }
    }

    private List<BsonDocument> Collection(string database, BsonDocument command)
    {
        var key = database + "." + command[0].AsString;
        if (!_collections.TryGetValue(key, out var documents))
        {
            _collections[key] = documents = new List<BsonDocument>();
        }
        return documents;
    }

    /// <summary>
    /// The whole result goes into firstBatch with cursor id 0, so the driver never sends getMore; a
    /// real server caps the first batch and leaves a cursor open for the rest.
    /// </summary>
    private static BsonDocument Cursor(string database, BsonDocument command, IEnumerable<BsonDocument> documents)
    {
        var batch = new BsonArray(documents.Select(d => d.DeepClone()));
        return new BsonDocument
        {
            { "cursor", new BsonDocument { { "firstBatch", batch }, { "id", 0L }, { "ns", database + "." + command[0].AsString } } },
            { "ok", 1.0 }
        };
    }
}
