using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Models.Permissions;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Permissions;

/// <summary>
/// Stored in the Permission collection at model version 1.1. Permission has no TenantId and no
/// Deleted field, so permissions are not scoped to a tenant.
/// </summary>
public partial class Permission: IArchiveModel
{
    /// <summary>
    /// Permission identifier.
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
    /// Permission name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Application permission is connected to.
    /// </summary>
    public PermissionClientTypes ClientType { get; }
    /// <summary>
    /// Section permission is connected to.
    /// </summary>
    public PermissionClientSectionTypes ClientSectionType { get; }
}
