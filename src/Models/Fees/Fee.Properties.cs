using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Fees;

/// <summary>
/// Stored in the Fee collection at model version 1.1. The amount includes tax, and the tax
/// breakdown is kept in Taxes.
/// </summary>
public partial class Fee: IArchiveModel
{
    /// <summary>
    /// Fee identifier.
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
    /// Tenant identifier the fee belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Fee name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Fee amount including tax.
    /// </summary>    
    public Money AmountInclTax { get; }
    /// <summary>
    /// Fee sort position.
    /// </summary>   
    public SortPosition Position { get; }
    /// <summary>
    /// Date and time model was archived and considered deleted.
    /// </summary>    
    public DateTime? Deleted { get; }
    /// <summary>
    /// Fee taxes.
    /// <seealso cref="FeeTax"/>
    /// </summary>
    public IReadOnlyCollection<FeeTax> Taxes { get; }
    /// <summary>
    /// Automatic fee outlet settings.
    /// <seealso cref="FeeOutletSettings"/>
    /// </summary>
    public IReadOnlyCollection<FeeOutletSettings> OutletSettings { get; }
}
