/*
 * Immutable entry linking to one tax by its id, with an id of its own beside it.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Fees;

public class FeeTax : IDto
{
    [JsonConstructor]
    public FeeTax(Guid id, Guid taxId)
    {
        Id = id;
        TaxId = taxId;
    }

    public Guid Id { get; }
    public Guid TaxId { get; }
}
