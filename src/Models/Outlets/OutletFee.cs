/*
 * Immutable link to one fee by its id together with the order formats it applies to, plus an id of
 * its own and creation and modification times.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class OutletFee : IDto
{
    [JsonConstructor]
    public OutletFee(Guid id, Guid feeId, OrderFormats orderFormats, DateTime created, DateTime modified)
    {
        Id = id;
        FeeId = feeId;
        OrderFormats = orderFormats;
        Created = created;
        Modified = modified;
    }

    public Guid Id { get; }
    public Guid FeeId { get; }
    public OrderFormats OrderFormats { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
}
