/*
 * Immutable usage counter pairing a customer id with the number of times that customer has used
 * the discount.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Discounts;

public class DiscountCustomer : IDto
{
    [JsonConstructor]
    public DiscountCustomer(Guid customerId, int timesUsed)
    {
        CustomerId = customerId;
        TimesUsed = timesUsed;
    }

    public Guid CustomerId { get; }
    public int TimesUsed { get; }
}
