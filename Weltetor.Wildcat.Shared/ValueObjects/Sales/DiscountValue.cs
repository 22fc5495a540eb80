using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.Shared.ValueObjects.Sales;

/// <summary>The value of a used discount: a percentage or an amount; neither when not used.</summary>
public record DiscountValue
{
    [JsonConstructor]
    public DiscountValue(PercentValue? percent, DecimalPositiveValue? value) => (Percent, Value) = (percent, value);

    public DiscountValue(PercentValue percent) : this(percent, null) { }

    public DiscountValue(DecimalPositiveValue value) : this(null, value) { }

    public static DiscountValue NotUsed { get; } = new(null, null);

    public PercentValue? Percent { get; }

    public DecimalPositiveValue? Value { get; }
}
