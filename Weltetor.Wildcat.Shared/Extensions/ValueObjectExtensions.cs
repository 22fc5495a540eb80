using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.Shared.Extensions;

public static class ValueObjectExtensions
{
    public static Quantity Sum<T>(this IEnumerable<T> source, Func<T, Quantity> selector)
        => new(Enumerable.Sum(source, i => selector(i).Value));

    /// <summary>Whether the day of <paramref name="utc"/> in the given time zone is one of the days.</summary>
    public static bool Contains(this DayOfWeekTypes days, DateTime utc, string timeZoneId)
        => days.HasFlag((DayOfWeekTypes)(1 << (int)ToZoneTime(utc, timeZoneId).DayOfWeek));

    /// <summary>Whether the time of day of <paramref name="utc"/> in the given time zone lies in the period, ends included.</summary>
    public static bool Contains(this TTimePeriod period, DateTime utc, string timeZoneId)
    {
        var time = TimeOnly.FromDateTime(ToZoneTime(utc, timeZoneId));
        return period.From <= period.To
            ? time >= period.From && time <= period.To
            : time >= period.From || time <= period.To;
    }

    private static DateTime ToZoneTime(DateTime utc, string timeZoneId)
        => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
}
