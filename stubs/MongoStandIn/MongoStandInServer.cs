// Stand-in for a MongoDB server, which can't be had here. It speaks the MongoDB wire protocol on a loopback port
// (the OP_QUERY handshake, then OP_MSG) and keeps its collections in memory; Commands and Query do the work.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoStandIn;

public sealed class MongoStandInServer : IDisposable
{
    private const int OpReply = 1;
    private const int OpQuery = 2004;
    private const int OpMsg = 2013;

    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private readonly ConcurrentBag<TcpClient> _clients = [];
    private readonly Commands _commands = new();
    private int _nextRequestId;
    private int _nextConnectionId;

    private MongoStandInServer()
    {
        _listener.Start();
        _ = AcceptAsync();
    }

    /// <summary>
    /// Starts a server on a free loopback port.
    /// </summary>
    public static MongoStandInServer Start() => new();

    public string ConnectionString => $"mongodb://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}";

    public void Dispose()
    {
        _listener.Stop();
        foreach (var client in _clients)
        {
            client.Dispose();
        }
    }

    private async Task AcceptAsync()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await _listener.AcceptTcpClientAsync();
            }
            catch (Exception e) when (e is SocketException or ObjectDisposedException)
            {
                return;
            }

            _clients.Add(client);
            _ = ServeAsync(client, Interlocked.Increment(ref _nextConnectionId));
        }
    }

    private async Task ServeAsync(TcpClient client, int connectionId)
    {
        try
        {
            var stream = client.GetStream();
            var header = new byte[16];
            while (await stream.ReadAtLeastAsync(header, header.Length, throwOnEndOfStream: false) == header.Length)
            {
                var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(header) - header.Length];
                await stream.ReadExactlyAsync(body);
                var requestId = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(4));
                // Only OP_QUERY and OP_MSG are read here, while MongoDB also accepts OP_COMPRESSED
                // messages. Any other opcode throws an exception outside the catch filter, and the
                // finally block closes the connection without an answer.
                var (opCode, reply) = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(12)) switch
                {
                    OpQuery => (OpReply, ReplyToQuery(body, connectionId)),
                    OpMsg => (OpMsg, ReplyToMsg(body, connectionId)),
                    var other => throw new NotSupportedException($"opcode {other}")
                };
                if (reply is null)
                {
                    continue;
                }

                var message = new byte[16 + reply.Length];
                BinaryPrimitives.WriteInt32LittleEndian(message, message.Length);
                BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(4), Interlocked.Increment(ref _nextRequestId));
                BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(8), requestId);
                BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(12), opCode);
                reply.CopyTo(message, 16);
                await stream.WriteAsync(message);
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException)
        {
            // The client went away.
        }
        finally
        {
            client.Dispose();
        }
    }

    /// <summary>
    /// OP_QUERY carries only the handshake: flags, collection name, skip, return count, then the command.
    /// The answer is an OP_REPLY with one document.
    /// </summary>
    private byte[] ReplyToQuery(byte[] body, int connectionId)
    {
        var position = 4;
        ReadCString(body, ref position);
        position += 8;
        var command = ReadDocument(body, ref position);
        var document = _commands.Execute(command, [], connectionId).ToBson();
        var reply = new byte[20 + document.Length];
        BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(16), 1);
        document.CopyTo(reply, 20);
        return reply;
    }

    /// <summary>
    /// OP_MSG: flag bits, then sections: kind 0 is the command, kind 1 a named sequence of documents.
    /// With moreToCome set the client expects no answer.
    /// </summary>
    private byte[]? ReplyToMsg(byte[] body, int connectionId)
    {
        var flags = BinaryPrimitives.ReadUInt32LittleEndian(body);
        // With the checksum flag set, the trailing four bytes are only cut off here. MongoDB
        // verifies them as a CRC-32C checksum of the message.
        var end = body.Length - ((flags & 1) != 0 ? 4 : 0);
        var position = 4;
        BsonDocument command = [];
        var sequences = new Dictionary<string, List<BsonDocument>>();
        while (position < end)
        {
            if (body[position++] == 0)
            {
                command = ReadDocument(body, ref position);
                continue;
            }

            var sectionEnd = position + BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(position));
            position += 4;
            var documents = sequences[ReadCString(body, ref position)] = [];
            while (position < sectionEnd)
            {
                documents.Add(ReadDocument(body, ref position));
            }
        }

        var answer = _commands.Execute(command, sequences, connectionId);
        if ((flags & 2) != 0)
        {
            return null;
        }

        var document = answer.ToBson();
        var reply = new byte[5 + document.Length];
        document.CopyTo(reply, 5);
        return reply;
    }

    private static BsonDocument ReadDocument(byte[] body, ref int position)
    {
        var length = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(position));
        var document = BsonSerializer.Deserialize<BsonDocument>(body.AsSpan(position, length).ToArray());
        position += length;
        return document;
    }

    private static string ReadCString(byte[] body, ref int position)
    {
        var end = Array.IndexOf(body, (byte)0, position);
        var text = Encoding.UTF8.GetString(body, position, end - position);
        position = end + 1;
        return text;
    }
}
