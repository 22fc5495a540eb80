using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.ClientGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "ClientGroup", Version = "1.1")]
public partial class ClientGroup : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
    /// <summary>
    /// Constructor used for JSON deserialization; parameter names must match the stored property
    /// names for values to bind.
    /// </summary>
    [JsonConstructor]
    public ClientGroup(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid outletId,
        string name,
        string costCenter,
        string project,
        DateTime? deleted,
        string? custom1,
        string? custom2,
        string? custom3,
        string? custom4,
        string? custom5)
    {
        Id = id;
        Created = created;
        Modified = modified;
        OutletId = outletId;
        Name = name;
        CostCenter = costCenter;
        Project = project;
        Deleted = deleted;
        // The five custom fields are optional free-form values and may stay null.
        Custom1 = custom1;
        Custom2 = custom2;
        Custom3 = custom3;
        Custom4 = custom4;
        Custom5 = custom5;
    }
}
