using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups;

/// <summary>
/// Stored in the ProductGroup collection at model version 1.1. Instances are immutable once built,
/// so every change goes through a new instance created with the constructor below.
/// </summary>
public partial class ProductGroup : IArchiveModel
{
    /// <summary>
    /// Product group identifier.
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
    /// Tenant identifier the product group belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Product group name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Product group type.
    /// </summary>    
    public ProductGroupTypes Type { get; }
    /// <summary>
    /// Indicator if the product group a system product group or not.
    /// </summary> 
    public bool IsSystemProductGroup { get; }
    /// <summary>
    /// Product group taxes.
    /// <seealso cref="ProductGroupTax"/>
    /// </summary>
    public IReadOnlyCollection<ProductGroupTax> Taxes { get; }
    /// <summary>
    /// Automatic product group outlet settings.
    /// <seealso cref="ProductGroupOutletSettings"/>
    /// </summary>
    public IReadOnlyCollection<ProductGroupOutletSettings> OutletSettings { get; }
    /// <summary>
    /// Products group tags.
    /// <seealso cref="ProductGroupTag"/>
    /// </summary>
    public IReadOnlyCollection<ProductGroupTag> Tags { get; }
    /// <summary>
    /// Date and time model was archived and considered deleted.
    /// </summary>    
    public DateTime? Deleted { get; }
}
