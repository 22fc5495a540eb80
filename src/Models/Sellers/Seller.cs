/*
 * Immutable Seller archive model for the Seller collection, version 1.0: every value arrives
 * through the JSON constructor, and only ArchiveMetadata can be set later.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Sellers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Seller", Version = "1.0")]
public partial class Seller : IArchiveModel
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public string Name { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }

    /// <summary>
    /// Parameters bind by name, case aside, to the get-only properties; renaming one side breaks
    /// JSON deserialization.
    /// </summary>
    [JsonConstructor]
    public Seller(Guid id, string name, DateTime created, DateTime modified)
    {
        Id = id;
        Name = name;
        Created = created;
        Modified = modified;
    }
}
