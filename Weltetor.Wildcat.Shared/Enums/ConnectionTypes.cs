/*
 * Values 0 to 2 in declared order; Wildcat, 0, is the default.
 */
namespace Weltetor.Wildcat.Shared.Enums;

public enum ConnectionTypes
{
    Wildcat,
    Server,
    WifiCloud
}
