// Stand-in for a MongoDB server, which can't be had here: the filters, sorts and aggregation stages that the driver
// renders for the blogging module, evaluated over documents in memory with MongoDB's comparison rules.
using MongoDB.Bson;

namespace MongoStandIn;

internal static class Query
{
    /// <summary>
    /// The value at a dotted path, or null where the path is missing.
    /// </summary>
    public static BsonValue? Lookup(BsonDocument document, string path)
    {
        BsonValue current = document;
        foreach (var part in path.Split('.'))
        {
            if (current is not BsonDocument parent || !parent.TryGetValue(part, out current!))
            {
                return null;
            }
        }

        return current;
    }

    public static bool Matches(BsonDocument document, BsonDocument filter) => filter.All(element => element.Name switch
    {
        "$and" => element.Value.AsBsonArray.All(f => Matches(document, f.AsBsonDocument)),
        "$or" => element.Value.AsBsonArray.Any(f => Matches(document, f.AsBsonDocument)),
        _ => MatchesCondition(Lookup(document, element.Name), element.Value)
    });

    private static bool MatchesCondition(BsonValue? value, BsonValue condition)
    {
        if (condition is BsonDocument operators && operators.ElementCount > 0 && operators.GetElement(0).Name.StartsWith('$'))
        {
            return operators.All(op => op.Name switch
            {
                "$eq" => Equal(value, op.Value),
                "$ne" => !Equal(value, op.Value),
                "$gt" => Compare(value, op.Value) > 0,
                "$gte" => Compare(value, op.Value) >= 0,
                "$lt" => Compare(value, op.Value) < 0,
                "$lte" => Compare(value, op.Value) <= 0,
                "$regex" => MatchesRegex(value, op.Value is BsonRegularExpression regex
                    ? regex
                    : new BsonRegularExpression(op.Value.AsString, operators.GetValue("$options", "").AsString)),
                "$options" => true,
                _ => throw new NotSupportedException($"unknown operator: {op.Name}")
            });
        }

        return condition is BsonRegularExpression expression ? MatchesRegex(value, expression) : Equal(value, condition);
    }

    private static bool MatchesRegex(BsonValue? value, BsonRegularExpression regex)
        => value is BsonString text && regex.ToRegex().IsMatch(text.Value);

    /// <summary>
    /// A missing field equals null; numbers of any type compare by value.
    /// </summary>
    public static bool Equal(BsonValue? value, BsonValue other)
    {
        if (value is null)
        {
            return other.IsBsonNull;
        }

        return value.IsNumeric && other.IsNumeric ? value.CompareTo(other) == 0 : value.Equals(other);
    }

    /// <summary>
    /// Range operators only match values of the same kind (numbers, strings, dates, ...); null otherwise.
    /// </summary>
    private static int? Compare(BsonValue? value, BsonValue other)
        => value is not null && Kind(value) == Kind(other) ? Order(value, other) : null;

    private static BsonType Kind(BsonValue value) => value.IsNumeric ? BsonType.Double : value.BsonType;

    /// <summary>
    /// MongoDB's order across types, with strings compared by their bytes.
    /// </summary>
    private static int Order(BsonValue? value, BsonValue? other)
    {
        value ??= BsonNull.Value;
        other ??= BsonNull.Value;
        return value is BsonString a && other is BsonString b ? string.CompareOrdinal(a.Value, b.Value) : value.CompareTo(other);
    }

    public static IEnumerable<BsonDocument> Sort(IEnumerable<BsonDocument> documents, BsonDocument sort)
        => documents.Order(Comparer<BsonDocument>.Create((x, y) => sort
            .Select(key => key.Value.ToInt32() * Order(Lookup(x, key.Name), Lookup(y, key.Name)))
            .FirstOrDefault(result => result != 0)));

    public static IEnumerable<BsonDocument> Aggregate(IEnumerable<BsonDocument> documents, BsonArray pipeline)
    {
        foreach (var stage in pipeline.Select(s => s.AsBsonDocument.GetElement(0)))
        {
            documents = stage.Name switch
            {
                "$match" => documents.Where(d => Matches(d, stage.Value.AsBsonDocument)).ToList(),
                "$group" => Group(documents, stage.Value.AsBsonDocument),
                "$project" => documents.Select(d => Project(d, stage.Value.AsBsonDocument)).ToList(),
                "$sort" => Sort(documents, stage.Value.AsBsonDocument).ToList(),
                "$skip" => documents.Skip(stage.Value.ToInt32()).ToList(),
                "$limit" => documents.Take(stage.Value.ToInt32()).ToList(),
                _ => throw new NotSupportedException($"unknown stage: {stage.Name}")
            };
        }

        return documents;
    }

    /// <summary>
    /// Groups by the _id expression, in the order the groups are first seen; the other fields are $sum accumulators.
    /// </summary>
    private static List<BsonDocument> Group(IEnumerable<BsonDocument> documents, BsonDocument spec)
    {
        var groups = new Dictionary<BsonValue, List<BsonDocument>>();
        foreach (var document in documents)
        {
            var key = Evaluate(document, spec["_id"]) ?? BsonNull.Value;
            if (!groups.TryGetValue(key, out var members))
            {
                groups[key] = members = [];
            }

            members.Add(document);
        }

        return groups.Select(group =>
        {
            var result = new BsonDocument("_id", group.Key);
            foreach (var field in spec.Where(e => e.Name != "_id"))
            {
                var accumulator = field.Value.AsBsonDocument.GetElement(0);
                if (accumulator.Name != "$sum")
                {
                    throw new NotSupportedException($"unknown accumulator: {accumulator.Name}");
                }

                result[field.Name] = Sum(group.Value.Select(d => Evaluate(d, accumulator.Value)));
            }

            return result;
        }).ToList();
    }

    /// <summary>
    /// Sums the numbers, skipping other values: an int while whole values fit one, else a long, a double once a
    /// double is added.
    /// </summary>
    private static BsonValue Sum(IEnumerable<BsonValue?> values)
    {
        var numbers = values.Where(v => v is not null && v.IsNumeric).ToList();
        if (numbers.Any(v => v!.IsDouble))
        {
            return numbers.Sum(v => v!.ToDouble());
        }

        var total = numbers.Sum(v => v!.ToInt64());
        return total is >= int.MinValue and <= int.MaxValue && numbers.All(v => v!.IsInt32) ? (int)total : total;
    }

    /// <summary>
    /// _id is kept unless excluded; a field set to 1 or true is copied, any other value is an expression.
    /// </summary>
    private static BsonDocument Project(BsonDocument document, BsonDocument spec)
    {
        var result = new BsonDocument();
        if (!spec.Contains("_id") && document.TryGetValue("_id", out var id))
        {
            result["_id"] = id;
        }

        foreach (var field in spec)
        {
            var value = field.Value.IsBoolean || field.Value.IsNumeric
                ? field.Value.ToBoolean() ? Lookup(document, field.Name) : null
                : Evaluate(document, field.Value);
            if (value is not null)
            {
                result[field.Name] = value;
            }
        }

        return result;
    }

    /// <summary>
    /// "$path" reads a field, { $operator: ... } computes, a document builds one of its evaluated fields, and any
    /// other value is itself.
    /// </summary>
    private static BsonValue? Evaluate(BsonDocument document, BsonValue expression)
    {
        switch (expression)
        {
            case BsonString path when path.Value.StartsWith('$'):
                return Lookup(document, path.Value[1..]);
            case BsonDocument { ElementCount: 1 } operation when operation.GetElement(0).Name.StartsWith('$'):
                var (name, argument) = (operation.GetElement(0).Name, operation[0]);
                return name switch
                {
                    "$dateFromParts" => DateFromParts(document, argument.AsBsonDocument),
                    "$literal" => argument,
                    _ => throw new NotSupportedException($"unknown expression: {name}")
                };
            case BsonDocument fields:
                var result = new BsonDocument();
                foreach (var field in fields)
                {
                    result[field.Name] = Evaluate(document, field.Value) ?? BsonNull.Value;
                }

                return result;
            default:
                return expression;
        }
    }

    private static BsonDateTime DateFromParts(BsonDocument document, BsonDocument parts)
    {
        int Part(string name, int missing) => parts.TryGetValue(name, out var part) ? Evaluate(document, part)!.ToInt32() : missing;

        return new BsonDateTime(new DateTime(Part("year", 1970), Part("month", 1), Part("day", 1), Part("hour", 0),
            Part("minute", 0), Part("second", 0), Part("millisecond", 0), DateTimeKind.Utc));
    }
}
