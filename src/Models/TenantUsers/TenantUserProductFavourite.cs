/*
 * Immutable DTO holding a product id, a colour string, an outlet id and a menu tree item id, all
 * set once by its constructor.
 */
using System;
using Newtonsoft.Json;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers;

public class TenantUserProductFavourite : Shared.Dtos.IDto 
{
    /// <summary>
    /// Newtonsoft.Json deserializes through this constructor because none of the properties has a
    /// setter.
    /// </summary>
    [JsonConstructor]
    public TenantUserProductFavourite(
        Guid productId,
        string backgroundColor,
        Guid outletId,
        Guid menuTreeItemId)
    {
        ProductId = productId;
        BackgroundColor = backgroundColor;
        OutletId = outletId;
        MenuTreeItemId = menuTreeItemId;
    }
    
    public Guid ProductId { get; }
    public string BackgroundColor { get; }
    public Guid OutletId { get; }
    public Guid MenuTreeItemId { get; }
}
