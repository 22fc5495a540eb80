using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

/// <summary>
/// Stored in the Integration collection at model version 1.2. This is a generic envelope: Type
/// tells which concrete settings class the JSON in Settings holds.
/// </summary>
public partial class Integration : IArchiveModel
{
    /// <summary>
    /// Integration identifier.
    /// </summary>    
    public Guid Id { get; }
    /// <summary>
    /// Tenant identifier.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Outlet identifier.
    /// </summary>    
    public Guid? OutletId { get; }
    /// <summary>
    /// Integration activity. 
    /// </summary>    
    public bool IsActive { get; }      
    /// <summary>
    /// Integration type.
    /// </summary>    
    public IntegrationTypes Type { get; }
    /// <summary>
    /// Integration settings.
    /// </summary>    
    public JsonNode Settings { get; }
}
