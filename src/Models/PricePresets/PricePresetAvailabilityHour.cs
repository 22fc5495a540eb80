/*
 * Immutable DTO pairing a DayOfWeekTypes day with a time period, plus its own id and created and
 * modified times, all set once through the JSON constructor.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PricePresets;

[method: JsonConstructor]
public class PricePresetAvailabilityHour(Guid id, DateTime created, DateTime modified, DayOfWeekTypes dayOfWeek, TTimePeriod timePeriod) : IDto
{
    public Guid Id { get; } = id;

    public DateTime Created { get;} = created;

    public DateTime Modified { get; } = modified;

    public DayOfWeekTypes DayOfWeek { get; } = dayOfWeek;

    public TTimePeriod TimePeriod { get; } = timePeriod;
}
