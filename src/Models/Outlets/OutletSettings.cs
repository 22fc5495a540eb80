/*
 * Immutable key-value setting with an id of its own; both key and value are plain strings, so any
 * typed value has to be parsed by whoever reads it.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class OutletSettings
    : IDto
{
    [JsonConstructor]
    public OutletSettings(
        Guid id,
        string key,
        string value)
    {
        Id = id;
        Key = key;
        Value = value;
    }

    public Guid Id { get; }
    public string Key { get; }
    public string Value { get; }
}
