/*
 * Single value Active is numbered 0, so it is also the default.
 */
namespace Weltetor.Wildcat.Shared.Enums;

public enum AddressTypes
{
    Active
}
