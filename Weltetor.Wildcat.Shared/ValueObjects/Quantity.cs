namespace Weltetor.Wildcat.Shared.ValueObjects;

/// <summary>A counted or measured amount.</summary>
public record Quantity(decimal Value)
{
    public static Quantity Zero => new(0m);

    public Quantity CopyOf() => this with { };
}
