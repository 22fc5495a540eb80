/*
 * Flags enum with no named bits; default 0 means no flags set.
 */
namespace Weltetor.Wildcat.Shared.Enums;

[Flags]
public enum ClientAppTypes
{
}
