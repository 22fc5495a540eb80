/*
 * Enum with no named values; a default instance holds 0.
 */
namespace Weltetor.Wildcat.Shared.Enums;

public enum ShareableTypes
{
}
