using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Discounts;

/// <summary>
/// Stored in the Discount collection at model version 1.1. A set Deleted date archives the discount
/// without removing it.
/// </summary>
public partial class Discount : IArchiveModel
{
    /// <summary>
    /// Discount identifier.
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
    /// Tenant identifier the Discount belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Discount name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Discount code.
    /// </summary>    
    public string Code { get; }
    /// <summary>
    /// Discount allow multiple uses in one order.
    /// </summary>    
    public bool AllowMultipleUses { get; }
    /// <summary>
    /// Discount types.
    /// </summary>    
    public DiscountTypes Type { get; }
    /// <summary>
    /// Discount: suppot specific format.
    /// </summary>    
    public OrderFormats OrderFormats { get; }
    /// <summary>
    /// Discount valid date interval.
    /// </summary>    
    public TPeriod ValidPeriod { get; }
    /// <summary>
    /// Discount valid week day types. 
    /// </summary>    
    public DayOfWeekTypes ValidDayOfWeek { get; } 
    /// <summary>
    /// Discount valid tiem interval.
    /// </summary>    
    public TTimePeriod ValidTimePeriod { get; }
    /// <summary>
    /// Discount value applied to all products, if its type is fixed amount or percentage.
    /// </summary>   
    public decimal? AllValue { get; }
    /// <summary>
    /// Discount order formats availabilities.
    /// </summary>
    public DiscountAvailabilities Availabilities { get; }
    /// <summary>
    /// Discount value applied to specific products, if its type is fixed amount or percentage.
    /// <seealso cref="DiscountProduct"/>
    /// </summary>
    public IReadOnlyCollection<DiscountProduct> Products { get; }
    /// <summary>
    /// Discount value applied to specific product groups, if its type is fixed amount or percentage.
    /// <seealso cref="DiscountProductGroup"/>
    /// </summary>
    public IReadOnlyCollection<DiscountProductGroup> ProductGroups { get; }
    /// <summary>
    /// Discount applied to specific outlets.
    /// </summary>
    public IReadOnlyCollection<Guid> Outlets { get; }
    /// <summary>
    /// Discount applied to specific customers.
    /// <seealso cref="DiscountCustomer"/>
    /// </summary>
    public IReadOnlyCollection<DiscountCustomer> Customers { get; }
    /// <summary>
    /// Date and time model was archived and considered deleted.
    /// </summary>    
    public DateTime? Deleted { get; }
}
