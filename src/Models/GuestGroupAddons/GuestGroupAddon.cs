using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.GuestGroupAddons;

/// <summary>
/// Stored in the GuestGroupAddon collection at model version 1.0. A null OutletId leaves the add-on
/// tied only to its tenant.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, Version = "1.0", CollectionName = "GuestGroupAddon")]
public class GuestGroupAddon : IArchiveModel
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }
    /// <summary>
    /// Guest group add-on identifier.
    /// </summary>    
    public Guid Id { get; }
    /// <summary>
    /// Date and time model was created.
    /// </summary>    
    public DateTime Created { get; }
    /// <summary>
    /// Date and time model was last modified.
    /// </summary>    
    public DateTime Modified { get; }
    /// <summary>
    /// Tenant identifier the field belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Outlet identifier the field belongs to.
    /// </summary>    
    public Guid? OutletId { get; }
    /// <summary>
    /// Guest group add-on active indicator.
    /// </summary>    
    public bool IsActive { get; }


    /// <summary>
    /// Parameters bind by name. There is no Deleted field, so IsActive is the only on/off state.
    /// </summary>
    [JsonConstructor]
    public GuestGroupAddon(Guid id, DateTime created, DateTime modified, Guid tenantId, Guid? outletId, bool isActive)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        OutletId = outletId;
        IsActive = isActive;
    }
}
