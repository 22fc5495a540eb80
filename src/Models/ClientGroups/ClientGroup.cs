namespace Weltetor.Wildcat.MongoDb.Models.ClientGroups;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "ClientGroup", Version = "1.1")]
public partial class ClientGroup : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ClientGroup"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="outletId">.</param>
    /// <param name="name">.</param>
    /// <param name="costCenter">.</param>
    /// <param name="project">.</param>
    /// <param name="deleted">.</param>
    /// <param name="custom1">.</param>
    /// <param name="custom2">.</param>
    /// <param name="custom3">.</param>
    /// <param name="custom4">.</param>
    /// <param name="custom5">.</param>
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
        string custom1,
        string custom2,
        string custom3,
        string custom4,
        string custom5)
    {
        // All text fields, including the five custom ones, are stored as given. Nothing is
        // trimmed, checked for empty values or given a default. A missing field becomes null.
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.OutletId = outletId;
        this.Name = name;
        this.CostCenter = costCenter;
        this.Project = project;
        // A deleted timestamp is just stored here. Nothing in this constructor excludes a deleted
        // group from use.
        this.Deleted = deleted;
        this.Custom1 = custom1;
        this.Custom2 = custom2;
        this.Custom3 = custom3;
        this.Custom4 = custom4;
        this.Custom5 = custom5;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid OutletId { get; }
    public string Name { get; }
    public string CostCenter { get; }
    public string Project { get; }
    public DateTime? Deleted { get; }
    public string Custom1 { get; }
    public string Custom2 { get; }
    public string Custom3 { get; }
    public string Custom4 { get; }
    public string Custom5 { get; }
}
