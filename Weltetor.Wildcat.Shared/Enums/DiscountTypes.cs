/*
 * Percent is 0 and so the default; Value is 1.
 */
namespace Weltetor.Wildcat.Shared.Enums;

public enum DiscountTypes
{
    Percent,
    Value
}
