using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.Shared.ValueObjects;

/// <summary>The price of one unit.</summary>
public record PricePerUnit(Money UnitPrice)
{
    public static PricePerUnit Zero() => Zero(default);

    public static PricePerUnit Zero(CurrencyCode currencyCode) => new(Money.Zero(currencyCode));

    /// <summary>Adds the unit prices; a zero side takes the currency of the other.</summary>
    public static PricePerUnit operator +(PricePerUnit left, PricePerUnit right)
    {
        var (a, b) = (left.UnitPrice, right.UnitPrice);
        if (a.CurrencyCode != b.CurrencyCode && a.Amount != 0m && b.Amount != 0m)
        {
            throw new InvalidOperationException($"Cannot add {b.CurrencyCode} to {a.CurrencyCode}.");
        }

        return new(new Money(a.Amount + b.Amount, a.Amount == 0m ? b.CurrencyCode : a.CurrencyCode));
    }
}
