/*
 * Two records without members; instances of each always compare equal.
 */
namespace Weltetor.Wildcat.Shared.ValueObjects;

public record TaxValue;

public record UsedTax;
