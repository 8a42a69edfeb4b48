// Stand-in for a MongoDB server: the query, projection, update and aggregation rules it applies
// to the in-memory documents. Only what MongoDB.Driver sends for this library: implicit equality
// (null matches a missing field), $eq $ne $in $nin $elemMatch $and $or, dotted paths through
// arrays; $set (with the positional $) and $push; $match $unwind $project $limit $skip.
using MongoDB.Bson;

namespace MongoStandIn;

/// <summary>
/// Applies filters, projections, update operators and pipeline stages to in-memory BsonDocument
/// lists, returning the results or the matched and modified counts. Unlike a MongoDB server, which
/// supports or rejects such input with an error reply, it throws NotSupportedException for any
/// operator, stage or option outside its small subset.
/// </summary>
public static class Query
{
    /// <summary>Index of the array element that the query's $elemMatch matched, for the positional $.</summary>
    public class Match
    {
        public int? Position { get; set; }
    }

    public static List<BsonDocument> Find(List<BsonDocument> documents, BsonDocument command)
    {
        if (command.TryGetValue("sort", out var sort) && sort.AsBsonDocument.ElementCount > 0)
        {
            // A non-empty sort throws here, while the server returns the documents in sorted
            // order.
            throw new NotSupportedException("find with sort");
        }
        var filter = command.GetValue("filter", new BsonDocument()).AsBsonDocument;
        var result = documents.Where(d => Matches(d, filter));
        if (command.TryGetValue("skip", out var skip))
        {
            result = result.Skip(skip.ToInt32());
        }
        if (command.TryGetValue("limit", out var limit) && limit.ToInt32() != 0)
        {
            result = result.Take(Math.Abs(limit.ToInt32()));
        }
        if (command.TryGetValue("projection", out var projection))
        {
            result = result.Select(d => Project(d, projection.AsBsonDocument));
        }
        return result.ToList();
    }

    public static List<BsonDocument> Aggregate(List<BsonDocument> documents, BsonArray pipeline)
    {
        IEnumerable<BsonDocument> current = documents;
        foreach (var stage in pipeline.Select(s => s.AsBsonDocument.GetElement(0)))
        {
            current = stage.Name switch
            {
                "$match" => current.Where(d => Matches(d, stage.Value.AsBsonDocument)),
                "$limit" => current.Take(stage.Value.ToInt32()),
                "$skip" => current.Skip(stage.Value.ToInt32()),
                "$unwind" => Unwind(current, stage.Value),
                "$project" => current.Select(d => Project(d, stage.Value.AsBsonDocument)),
                _ => throw new NotSupportedException($"aggregation stage {stage.Name}")
            };
            current = current.ToList();
        }
        return current.ToList();
    }

    public static (int Matched, int Modified) Update(List<BsonDocument> documents, BsonArray updates)
    {
        int matched = 0, modified = 0;
        foreach (var update in updates.Select(u => u.AsBsonDocument))
        {
            if (update.GetValue("upsert", false).ToBoolean())
            {
                // An upsert throws here, while the server inserts a new document when nothing
                // matches.
                throw new NotSupportedException("upsert");
            }
            foreach (var document in documents)
            {
                var match = new Match();
                if (!Matches(document, update["q"].AsBsonDocument, match))
                {
                    continue;
                }
                matched++;
                var before = document.DeepClone();
                Apply(document, update["u"].AsBsonDocument, match);
                if (!document.Equals(before))
                {
                    modified++;
                }
                if (!update.GetValue("multi", false).ToBoolean())
                {
                    break;
                }
            }
        }
        return (matched, modified);
    }

    public static bool Matches(BsonDocument document, BsonDocument filter, Match match = null)
    {
        foreach (var element in filter)
        {
            var matches = element.Name switch
            {
                "$and" => element.Value.AsBsonArray.All(f => Matches(document, f.AsBsonDocument, match)),
                "$or" => element.Value.AsBsonArray.Any(f => Matches(document, f.AsBsonDocument, match)),
                _ when element.Name.StartsWith('$') => throw new NotSupportedException($"query operator {element.Name}"),
                _ => FieldMatches(Resolve(document, element.Name.Split('.'), 0).ToList(), element.Value, match)
            };
            if (!matches)
            {
                return false;
            }
        }
        return true;
    }

    private static bool FieldMatches(List<BsonValue> values, BsonValue condition, Match match)
    {
        if (condition is BsonDocument operators && operators.ElementCount > 0 && operators.GetElement(0).Name.StartsWith('$'))
        {
            return operators.All(o => o.Name switch
            {
                "$eq" => EqualsAny(values, o.Value),
                "$ne" => !EqualsAny(values, o.Value),
                "$in" => o.Value.AsBsonArray.Any(v => EqualsAny(values, v)),
                "$nin" => !o.Value.AsBsonArray.Any(v => EqualsAny(values, v)),
                "$elemMatch" => ElemMatch(values, o.Value.AsBsonDocument, match),
                _ => throw new NotSupportedException($"query operator {o.Name}")
            });
        }
        return EqualsAny(values, condition);
    }

    private static bool ElemMatch(List<BsonValue> values, BsonDocument condition, Match match)
    {
        foreach (var array in values.OfType<BsonArray>())
        {
            for (var i = 0; i < array.Count; i++)
            {
                if (array[i] is BsonDocument element && Matches(element, condition))
                {
                    if (match != null)
                    {
                        match.Position = i;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>The values at a dotted path, through arrays; null stands for a missing field.</summary>
    private static IEnumerable<BsonValue> Resolve(BsonValue value, string[] path, int index)
    {
        if (index == path.Length)
        {
            return new[] { value };
        }
        return value switch
        {
            BsonDocument document => Resolve(document.GetValue(path[index], null), path, index + 1),
            BsonArray array when int.TryParse(path[index], out var position) =>
                Resolve(position < array.Count ? array[position] : null, path, index + 1),
            BsonArray array => array.OfType<BsonDocument>().SelectMany(d => Resolve(d, path, index)),
            _ => new BsonValue[] { null }
        };
    }

    private static bool EqualsAny(List<BsonValue> values, BsonValue target)
    {
        return values.Any(v => v == null ? target.IsBsonNull
            : Same(v, target) || (v is BsonArray array && array.Any(e => Same(e, target))));
    }

    private static bool Same(BsonValue a, BsonValue b) => a.IsNumeric && b.IsNumeric ? a.ToDouble() == b.ToDouble() : a.Equals(b);

    private static BsonDocument Project(BsonDocument document, BsonDocument projection)
    {
        var excludeId = projection.TryGetValue("_id", out var id) && id.IsNumeric && id.ToInt32() == 0;
        var result = new BsonDocument();
        if (!excludeId && document.TryGetValue("_id", out var idValue))
        {
            result["_id"] = idValue;
        }
        foreach (var field in projection.Where(f => f.Name != "_id"))
        {
            if (field.Value is BsonString expression && expression.Value.StartsWith('$'))
            {
                var values = Resolve(document, expression.Value.Substring(1).Split('.'), 0).ToList();
                // A path that passes through an array of documents resolves to several values, so
                // the field is left out here, while the server's projection gives an array of
                // those values.
                if (values.Count == 1 && values[0] != null)
                {
                    result[field.Name] = values[0].DeepClone();
                }
            }
            else if (field.Value.ToBoolean())
            {
                Include(document, result, field.Name.Split('.'), 0);
            }
            else
            {
                // Excluding any field other than _id throws here, while the server accepts
                // exclusion projections.
                throw new NotSupportedException($"projection {field}");
            }
        }
        return result;
    }

    private static void Include(BsonDocument source, BsonDocument target, string[] path, int index)
    {
        if (!source.TryGetValue(path[index], out var value))
        {
            return;
        }
        if (index == path.Length - 1)
        {
            target[path[index]] = value.DeepClone();
        }
        else if (value is BsonDocument subDocument)
        {
            var subTarget = target.GetValue(path[index], null) as BsonDocument ?? new BsonDocument();
            target[path[index]] = subTarget;
            Include(subDocument, subTarget, path, index + 1);
        }
        else if (value is BsonArray array)
        {
            var elements = array.OfType<BsonDocument>().ToList();
            var targets = target.GetValue(path[index], null) as BsonArray
                ?? new BsonArray(elements.Select(_ => new BsonDocument()));
            target[path[index]] = targets;
            for (var i = 0; i < elements.Count; i++)
            {
                Include(elements[i], targets[i].AsBsonDocument, path, index + 1);
            }
        }
    }

    private static IEnumerable<BsonDocument> Unwind(IEnumerable<BsonDocument> documents, BsonValue specification)
    {
        var path = (specification is BsonDocument options ? options["path"] : specification).AsString.Substring(1);
        if (path.Contains('.'))
        {
            throw new NotSupportedException($"$unwind of the nested path {path}");
        }
        foreach (var document in documents)
        {
            // Documents whose field is not an array are dropped, and options such as
            // preserveNullAndEmptyArrays are ignored. The server unwinds a non-null, non-array
            // value as a one-element array and honours that option.
            if (document.GetValue(path, null) is BsonArray array)
            {
                foreach (var element in array)
                {
                    var copy = document.DeepClone().AsBsonDocument;
                    copy[path] = element.DeepClone();
                    yield return copy;
                }
            }
        }
    }

    private static void Apply(BsonDocument document, BsonDocument update, Match match)
    {
        foreach (var operation in update)
        {
            foreach (var field in operation.Value.AsBsonDocument)
            {
                var path = field.Name.Split('.')
                    .Select(p => p == "$" ? (match.Position ?? throw new NotSupportedException("positional $ without a matched array")).ToString() : p)
                    .ToArray();
                switch (operation.Name)
                {
                    case "$set":
                        SetPath(document, path, field.Value.DeepClone());
                        break;
                    case "$push":
                        var array = Resolve(document, path, 0).Single() as BsonArray;
                        if (array == null)
                        {
                            SetPath(document, path, array = new BsonArray());
                        }
                        // A value such as { $each: [...] } is pushed as one literal document here,
                        // while the server adds each listed element.
                        array.Add(field.Value.DeepClone());
                        break;
                    default:
                        throw new NotSupportedException($"update operator {operation.Name}");
                }
            }
        }
    }

    private static void SetPath(BsonDocument document, string[] path, BsonValue value)
    {
        BsonValue current = document;
        for (var i = 0; i < path.Length - 1; i++)
        {
            if (current is BsonArray array)
            {
                current = array[int.Parse(path[i])];
            }
            else
            {
                var parent = current.AsBsonDocument;
                if (!parent.Contains(path[i]))
                {
                    parent[path[i]] = new BsonDocument();
                }
                current = parent[path[i]];
            }
        }
        if (current is BsonArray target)
        {
            target[int.Parse(path[^1])] = value;
        }
        else
        {
            current.AsBsonDocument[path[^1]] = value;
        }
    }
}
