/*
 * Single-value wrapper records that compare by value; PersonalName has no members, so all of its
 * instances are equal.
 */
namespace Weltetor.Wildcat.Shared.ValueObjects;

public record Name(string Value);

public record PercentValue(decimal Value);

public record DecimalPositiveValue(decimal Value);

public record EmailAddress(string Email);

public record PersonalName;
