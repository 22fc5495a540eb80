/*
 * Immutable DTO for one product variant in an upsell entry, carrying a price, a HasOwnPrice flag,
 * a sort position and timestamps, all set through the JSON constructor.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.UpsellGroups;

[method: JsonConstructor]
public class UpsellGroupProduct(Guid id, DateTime created, DateTime modified, Guid productId, Guid variantId, PricePerUnit price, bool hasOwnPrice, SortPosition position) : IDto
{
    public Guid Id { get; } = id;

    public DateTime Created { get; } = created;

    public DateTime Modified { get; } = modified;

    public Guid ProductId { get; } = productId;

    public Guid VariantId { get;} = variantId;

    public PricePerUnit Price { get; } = price;

    /// <summary>
    /// HasOwnPrice is a separate flag that the class never compares with Price, so both values are
    /// kept exactly as given.
    /// </summary>
    public bool HasOwnPrice { get; }=hasOwnPrice;

    public SortPosition Position { get;} = position;
}
