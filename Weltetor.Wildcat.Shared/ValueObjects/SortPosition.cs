namespace Weltetor.Wildcat.Shared.ValueObjects;

/// <summary>Position of an entry in a sorted list, ordered by <see cref="Position"/>.</summary>
public record SortPosition(int Position) : IComparable<SortPosition>
{
    public static SortPosition Zero => new(0);

    public SortPosition CopyOf() => this with { };

    public int CompareTo(SortPosition? other) => other is null ? 1 : Position.CompareTo(other.Position);
}
