/*
 * Enum declaring no named values; its default value is 0.
 */
namespace Weltetor.Wildcat.Shared.Events.DatabaseEvents;

public enum ChangeType
{
}
