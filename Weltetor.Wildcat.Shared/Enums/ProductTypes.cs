/*
 * Single value Composite is 0, and so it is the enum's default.
 */
namespace Weltetor.Wildcat.Shared.Enums;

public enum ProductTypes
{
    Composite
}
