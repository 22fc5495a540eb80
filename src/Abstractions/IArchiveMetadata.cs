/*
 * Bookkeeping kept beside each archived model. UpdateModified is its only method, and every
 * property is get-only, though the dictionaries and the JsonObject they return are mutable types.
 */
using System.Text.Json.Nodes;

namespace Weltetor.Wildcat.MongoDb.Abstractions;

/// <summary>
/// The archive bookkeeping of one stored model.
/// </summary>
public interface IArchiveMetadata
{
    Version Version { get; }
    string ServiceName { get; }
    string TypeName { get; }
    IDictionary<string, object> UnaccountedForProperties { get; }
    JsonObject Data { get; }
    IDictionary<string, string> Tags { get; }
    DateTime Created { get; }
    DateTime Modified { get; }

    void UpdateModified();
}
