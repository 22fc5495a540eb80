/*
 * Immutable opening-hours entry: its hours type, the open hour definition, the order format it
 * applies to, an optional description, a sort position and whether it is the default entry, with
 * creation and modification times.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class OpeningHours : IDto
{
    [JsonConstructor]
    public OpeningHours(
        Guid id,
        HoursTypes type,
        TOpenHourDefinition openHourDefinition,
        OrderFormats orderFormat,
        string? description,
        SortPosition position,
        bool isDefault,
        DateTime created,
        DateTime modified)
    {
        Id = id;
        Type = type;
        OpenHourDefinition = openHourDefinition;
        OrderFormat = orderFormat;
        Description = description;
        Position = position;
        IsDefault = isDefault;
        Created = created;
        Modified = modified;
    }

    public Guid Id { get; }
    public HoursTypes Type { get; }
    /// <summary>
    /// The definition is taken and returned as is; this class does not inspect or validate it.
    /// </summary>
    public TOpenHourDefinition OpenHourDefinition { get; }
    public OrderFormats OrderFormat { get; }
    public string? Description { get; }
    public SortPosition Position { get; }
    /// <summary>
    /// IsDefault is a plain flag; nothing here stops several entries from setting it.
    /// </summary>
    public bool IsDefault { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
}
