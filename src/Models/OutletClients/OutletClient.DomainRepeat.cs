/*
 * Defines the MongoDB model for an outlet client. The attribute ties it to the OutletClient
 * collection at version 1.1, and the class implements IArchiveModel. System.Text.Json builds
 * instances through the constructor below, which copies each value straight onto its property
 * without any checks.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.OutletClients;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "OutletClient", Version = "1.1")]
public partial class OutletClient : IArchiveModel
{
    /// <summary>
    /// System.Text.Json binds each parameter to a property by name, ignoring case. If a parameter
    /// is renamed and its property is not, deserialization throws instead of building the object.
    /// </summary>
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
        IReadOnlyCollection<DiscoveredPrinter>? discoveredPrinters,
        Guid? posPrinterId,
        SubClientTypes subClientType)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.OutletId = outletId;
        this.Name = name;
        this.OutletClientGroupId = outletClientGroupId;
        this.OutletClientType = outletClientType;
        this.ClientKey = clientKey;
        this.Deleted = deleted;
        this.DiscoveredPrinters = discoveredPrinters;
        this.PosPrinterId = posPrinterId;
        this.SubClientType = subClientType;
    }
}
