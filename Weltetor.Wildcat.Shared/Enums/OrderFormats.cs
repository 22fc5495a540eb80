/*
 * Flags enum with no named bits; 0 stands for none set.
 */
namespace Weltetor.Wildcat.Shared.Enums;

[Flags]
public enum OrderFormats
{
}
