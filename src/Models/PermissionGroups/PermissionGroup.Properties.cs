using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PermissionGroups;

/// <summary>
/// Stored in the PermissionGroup collection at model version 1.1. The group is tenant-scoped and
/// holds references to permissions, not copies of them.
/// </summary>
public partial class PermissionGroup: IArchiveModel
{
    /// <summary>
    /// Permission group identifier.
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
    /// Tenant identifier.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Permission group name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Permission group type.
    /// </summary>
    public PermissionGroupTypes Type { get; }
    /// <summary>
    /// List of permission identifiers connected to the permission group.
    /// </summary>
    public IReadOnlyCollection<Guid> Permissions { get; }
}
