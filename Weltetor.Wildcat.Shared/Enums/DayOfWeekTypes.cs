namespace Weltetor.Wildcat.Shared.Enums;

/// <summary>Days of the week as flags; each day's bit is 1 &lt;&lt; (int)DayOfWeek.</summary>
[Flags]
public enum DayOfWeekTypes
{
    Sunday = 1 << (int)DayOfWeek.Sunday,
    Monday = 1 << (int)DayOfWeek.Monday,
    Tuesday = 1 << (int)DayOfWeek.Tuesday,
    Wednesday = 1 << (int)DayOfWeek.Wednesday,
    Thursday = 1 << (int)DayOfWeek.Thursday,
    Friday = 1 << (int)DayOfWeek.Friday,
    Saturday = 1 << (int)DayOfWeek.Saturday
}
