using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.PricePresets;

/// <summary>
/// Stored in the PricePreset collection at model version 1.1. A set Deleted date marks the preset
/// as archived, and the document itself stays in place.
/// </summary>
public partial class PricePreset: IArchiveModel
{
    /// <summary>
    /// Price preset identifier.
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
    /// Tenant identifier the Price preset belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Price preset name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Order formats with permission to use the Price preset.
    /// </summary>    
    public OrderFormats OrderFormat { get; }
    /// <summary>
    /// Client applications able to use the Price preset.
    /// </summary>  
    public ClientAppTypes ClientTypes { get; }
    /// <summary>
    /// Show Price preset as label in Order applications.
    /// </summary> 
    public bool ShowAsLabelInOrderApps { get; }
    /// <summary>
    /// Show Price preset only at certain hours.
    /// </summary>  
    public bool HasAvailabilityHours { get; }
    /// <summary>
    /// Date and time model was archived and considered deleted.
    /// </summary>    
    public DateTime? Deleted { get; }
    /// <summary>
    /// Outlet available hours for price preset.
    /// <seealso cref="PricePresetAvailabilityHour"/>
    /// </summary>    
    public IReadOnlyCollection<PricePresetAvailabilityHour> AvailabilityHours { get; }
    /// <summary>
    /// Share price preset between outlets.
    /// <seealso cref="PricePresetShareItem"/>
    /// </summary>   
    public IReadOnlyCollection<PricePresetShareItem> OutletShares { get; }
}
