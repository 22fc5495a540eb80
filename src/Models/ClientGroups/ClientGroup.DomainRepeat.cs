/*
 * Rebuilds a ClientGroup from JSON stored in the MongoDB collection ClientGroup at version 1.0.
 * The group is linked to one outlet id and carries a name, cost center, project and five free-text
 * custom fields.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.ClientGroups;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "ClientGroup", Version = "1.0")]
public partial class ClientGroup : IArchiveModel
{
    /// <summary>
    /// Arguments are stored exactly as given, with no trimming or null checks. Whatever the
    /// serializer passes for absent custom1 to custom5 values ends up in those properties
    /// unchanged.
    /// </summary>
    [JsonConstructor]
    public ClientGroup
    (
        Guid id,
        DateTime created,
        DateTime modified,
        Guid outletId,
        string name,
        string costCenter,
        string project,
        DateTime? deleted,
        string custom1,
        string custom2,
        string custom3,
        string custom4,
        string custom5
    )
    {
        Id = id;
        Created = created;
        Modified = modified;
        OutletId = outletId;
        Name = name;
        CostCenter = costCenter;
        Project = project;
        Deleted = deleted;
        Custom1 = custom1;
        Custom2 = custom2;
        Custom3 = custom3;
        Custom4 = custom4;
        Custom5 = custom5;
    }
}
