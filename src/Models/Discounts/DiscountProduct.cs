/*
 * Immutable pairing of a product id with a decimal discount value; the unit of Value is not fixed
 * in this class.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Discounts;

public class DiscountProduct : IDto
{
    [JsonConstructor]
    public DiscountProduct(Guid productId, decimal value)
    {
        ProductId = productId;
        Value = value;
    }

    public Guid ProductId { get; }
    public decimal Value { get; }
}
