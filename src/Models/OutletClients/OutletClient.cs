namespace Weltetor.Wildcat.MongoDb.Models.OutletClients;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "OutletClient", Version = "1.1")]
public partial class OutletClient : IArchiveModel
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutletClient"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="outletId">.</param>
    /// <param name="name">.</param>
    /// <param name="outletClientGroupId">.</param>
    /// <param name="outletClientType">.</param>
    /// <param name="clientKey">.</param>
    /// <param name="deleted">.</param>
    /// <param name="discoveredPrinters">.</param>
    /// <param name="posPrinterId">.</param>
    /// <param name="subClientType">.</param>
    [JsonConstructor]
    public OutletClient(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid outletId,
        string name,
        Guid? outletClientGroupId,
        ClientTypes outletClientType,
        string clientKey,
        DateTime? deleted,
        IReadOnlyCollection<DiscoveredPrinter> discoveredPrinters,
        Guid? posPrinterId,
        SubClientTypes subClientType)
    {
        // Every value is stored exactly as given, with no null checks or defaults. A document
        // missing a field therefore yields a null name, client key or printer list rather than an
        // empty one. Readers of this type must handle that.
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.OutletId = outletId;
        this.Name = name;
        this.OutletClientGroupId = outletClientGroupId;
        this.OutletClientType = outletClientType;
        this.ClientKey = clientKey;
        this.Deleted = deleted;
        // The printer collection is kept as the same reference that was passed in, not copied. A
        // caller that later changes a mutable collection it passed here changes this record too.
        this.DiscoveredPrinters = discoveredPrinters;
        this.PosPrinterId = posPrinterId;
        this.SubClientType = subClientType;
    }
}
