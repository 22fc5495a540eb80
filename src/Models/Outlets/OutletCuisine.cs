/*
 * Immutable link from an outlet entry to one cuisine by its id, with an id of its own and creation
 * and modification times.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class OutletCuisine : IDto
{
    [JsonConstructor]
    public OutletCuisine(Guid id, Guid cuisineId, DateTime created, DateTime modified)
    {
        Id = id;
        CuisineId = cuisineId;
        Created = created;
        Modified = modified;
    }

    public Guid Id { get; }
    public Guid CuisineId { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
}
