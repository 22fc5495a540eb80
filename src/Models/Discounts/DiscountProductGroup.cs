/*
 * Immutable pairing of a product group id with a decimal value, the group-level counterpart of the
 * per-product discount entry.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Discounts;

public class DiscountProductGroup : IDto
{
    [JsonConstructor]
    public DiscountProductGroup(Guid productGroupId, decimal value)
    {
        ProductGroupId = productGroupId;
        Value = value;
    }

    public Guid ProductGroupId { get; }
    public decimal Value { get; }
}
