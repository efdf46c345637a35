// Stand-in for a MongoDB server, which can't be had here: the commands the driver sends on the blogging module's
// paths, run against collections kept in memory.
using MongoDB.Bson;

namespace MongoStandIn;

internal sealed class Commands
{
    private readonly Dictionary<string, List<BsonDocument>> _collections = [];

    public BsonDocument Execute(BsonDocument command, Dictionary<string, List<BsonDocument>> sequences, int connectionId)
    {
        var name = command.GetElement(0).Name;
        try
        {
            lock (_collections)
            {
                // Ping, createIndexes, endSessions and killCursors only answer ok here. No index
                // is built, so a unique index the driver asks for is never enforced, unlike in
                // MongoDB, which builds the index and rejects duplicates.
                return name switch
                {
                    "hello" or "isMaster" or "ismaster" => Hello(connectionId),
                    "ping" or "createIndexes" or "endSessions" or "killCursors" => new BsonDocument("ok", 1.0),
                    "insert" => Insert(command, sequences),
                    "update" => Update(command, sequences),
                    "delete" => Delete(command, sequences),
                    "find" => Find(command),
                    "aggregate" => Reply(command, Query.Aggregate(Collection(command), command["pipeline"].AsBsonArray)),
                    "distinct" => Distinct(command),
                    _ => throw new NotSupportedException($"no such command: '{name}'")
                };
            }
        }
        catch (Exception e) when (e is NotSupportedException or InvalidCastException or KeyNotFoundException or ArgumentException)
        {
            // Every refused command gets code 2 (BadValue) here, even an unknown command name.
            // MongoDB answers an unknown command with code 59 (CommandNotFound).
            return new BsonDocument { { "ok", 0.0 }, { "errmsg", e.Message }, { "code", 2 }, { "codeName", "BadValue" } };
        }
    }

    private static BsonDocument Hello(int connectionId) => new()
    {
        { "helloOk", true },
        { "ismaster", true },
        { "isWritablePrimary", true },
        { "maxBsonObjectSize", 16 * 1024 * 1024 },
        { "maxMessageSizeBytes", 48_000_000 },
        { "maxWriteBatchSize", 100_000 },
        { "localTime", DateTime.UtcNow },
        { "logicalSessionTimeoutMinutes", 30 },
        { "connectionId", connectionId },
        { "minWireVersion", 0 },
        { "maxWireVersion", 21 },
        { "readOnly", false },
        { "ok", 1.0 }
    };

    private List<BsonDocument> Collection(BsonDocument command)
    {
        var key = $"{command["$db"].AsString}.{command[0].AsString}";
        return _collections.TryGetValue(key, out var documents) ? documents : _collections[key] = [];
    }

    /// <summary>
    /// A command's documents come in its body or, from the driver, in a kind-1 section of the same name.
    /// </summary>
    private static IEnumerable<BsonDocument> Documents(BsonDocument command, Dictionary<string, List<BsonDocument>> sequences, string field)
        => command.TryGetValue(field, out var array) ? array.AsBsonArray.Select(x => x.AsBsonDocument) : sequences.GetValueOrDefault(field, []);

    private BsonDocument Insert(BsonDocument command, Dictionary<string, List<BsonDocument>> sequences)
    {
        var documents = Documents(command, sequences, "documents").ToList();
        Collection(command).AddRange(documents);
        return new BsonDocument { { "n", documents.Count }, { "ok", 1.0 } };
    }

    /// <summary>
    /// Replacements only, as ReplaceOne sends them: the stored document keeps its _id.
    /// </summary>
    private BsonDocument Update(BsonDocument command, Dictionary<string, List<BsonDocument>> sequences)
    {
        // The upsert flag is never read, so an update that matches nothing inserts nothing, unlike
        // in MongoDB. nModified counts every match, where MongoDB leaves out documents that the
        // replacement left unchanged.
        var collection = Collection(command);
        var matched = 0;
        foreach (var update in Documents(command, sequences, "updates"))
        {
            var replacement = update["u"].AsBsonDocument;
            if (replacement.Names.Any(n => n.StartsWith('$')))
            {
                throw new NotSupportedException("only replacement updates are supported");
            }

            var matches = collection.Where(d => Query.Matches(d, update["q"].AsBsonDocument)).ToList();
            foreach (var document in update.GetValue("multi", false).ToBoolean() ? matches : matches.Take(1))
            {
                var stored = new BsonDocument("_id", document["_id"]);
                stored.AddRange(replacement.Where(e => e.Name != "_id"));
                collection[collection.IndexOf(document)] = stored;
                matched++;
            }
        }

        return new BsonDocument { { "n", matched }, { "nModified", matched }, { "ok", 1.0 } };
    }

    /// <summary>
    /// A limit of 1 removes the first match, 0 every match.
    /// </summary>
    private BsonDocument Delete(BsonDocument command, Dictionary<string, List<BsonDocument>> sequences)
    {
        var collection = Collection(command);
        var removed = 0;
        foreach (var delete in Documents(command, sequences, "deletes"))
        {
            var matches = collection.Where(d => Query.Matches(d, delete["q"].AsBsonDocument)).ToList();
            foreach (var document in delete["limit"].ToInt32() == 1 ? matches.Take(1) : matches)
            {
                collection.Remove(document);
                removed++;
            }
        }

        return new BsonDocument { { "n", removed }, { "ok", 1.0 } };
    }

    private BsonDocument Find(BsonDocument command)
    {
        // The projection field of the find command is not read, so whole documents come back,
        // where MongoDB returns only the projected fields.
        IEnumerable<BsonDocument> documents = Collection(command)
            .Where(d => Query.Matches(d, command.GetValue("filter", new BsonDocument()).AsBsonDocument));
        if (command.TryGetValue("sort", out var sort))
        {
            documents = Query.Sort(documents, sort.AsBsonDocument);
        }

        documents = documents.Skip(command.GetValue("skip", 0).ToInt32());
        var limit = Math.Abs(command.GetValue("limit", 0).ToInt64());
        return Reply(command, limit > 0 ? documents.Take((int)Math.Min(limit, int.MaxValue)) : documents);
    }

    private BsonDocument Distinct(BsonDocument command)
    {
        var filter = command.GetValue("query", new BsonDocument()).AsBsonDocument;
        var values = new List<BsonValue>();
        foreach (var document in Collection(command).Where(d => Query.Matches(d, filter)))
        {
            var value = Query.Lookup(document, command["key"].AsString);
            if (value is not null && !values.Any(v => Query.Equal(v, value)))
            {
                values.Add(value);
            }
        }

        return new BsonDocument { { "values", new BsonArray(values) }, { "ok", 1.0 } };
    }

    /// <summary>
    /// Every result fits in the first batch, so the cursor is closed (id 0).
    /// </summary>
    private static BsonDocument Reply(BsonDocument command, IEnumerable<BsonDocument> documents) => new()
    {
        {
            "cursor", new BsonDocument
            {
                { "firstBatch", new BsonArray(documents) },
                { "id", 0L },
                { "ns", $"{command["$db"].AsString}.{command[0].AsString}" }
            }
        },
        { "ok", 1.0 }
    };
}
