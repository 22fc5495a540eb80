/*
 * True for null, empty or all-whitespace strings; because it is an extension method, it can be
 * called on a null reference.
 */
namespace Weltetor.Wildcat.Shared.Extensions;

public static class StringExtensions
{
    public static bool IsNullEmptyOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);
}
