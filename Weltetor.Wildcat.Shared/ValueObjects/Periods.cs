namespace Weltetor.Wildcat.Shared.ValueObjects;

public record TPeriod;

/// <summary>A time of day range; when <see cref="To"/> is before <see cref="From"/> it runs over midnight.</summary>
public record TTimePeriod(TimeOnly From, TimeOnly To);

public record TOpenHourDefinition;
