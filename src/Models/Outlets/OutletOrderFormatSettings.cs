/*
 * Immutable settings for an order format: preparation time, an integer options value, a minimum
 * order amount, tipping percentage slots and timestamps.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class OutletOrderFormatSettings : IDto
{
    [JsonConstructor]
    public OutletOrderFormatSettings(Guid id, OrderFormats orderFormats, TimeSpan preparationTime, int options,
        Money minimumOrder, DateTime created, DateTime modified, AOTippingPercentages aOTippingPercentages)
    {
        Id = id;
        OrderFormats = orderFormats;
        PreparationTime = preparationTime;
        // Options is a plain int whose meaning is not defined in this class.
        Options = options;
        MinimumOrder = minimumOrder;
        Created = created;
        Modified = modified;
        // aOTippingPercentages binds to AOTippingPercentages through case-insensitive name
        // matching when System.Text.Json constructs the object.
        AOTippingPercentages = aOTippingPercentages;
    }

    public Guid Id { get; }
    public OrderFormats OrderFormats { get; }
    public TimeSpan PreparationTime { get; }
    public int Options { get; }
    public Money MinimumOrder { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public AOTippingPercentages AOTippingPercentages { get; }
}
