using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.Shared.ValueObjects;

/// <summary>An amount of money in one currency.</summary>
public record Money(decimal Amount, CurrencyCode CurrencyCode)
{
    public static Money Zero(CurrencyCode currencyCode) => new(0m, currencyCode);

    /// <summary>The same money with the sign of the amount flipped.</summary>
    public Money FlipAmount() => this with { Amount = -Amount };

    public Money CopyOf() => this with { };
}
