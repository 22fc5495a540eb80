/*
 * Immutable decline reason text with a grid position, plus its own id and creation and
 * modification times.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class OrderDeclineReason : IDto
{
    [JsonConstructor]
    public OrderDeclineReason(
        Guid id,
        string reason,
        GridPosition position,
        DateTime created,
        DateTime modified)
    {
        Id = id;
        Reason = reason;
        // Position is a GridPosition, not the SortPosition used by opening hours.
        Position = position;
        Created = created;
        Modified = modified;
    }

    public Guid Id { get; }
    public string Reason { get; }
    public GridPosition Position { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
}
