/*
 * Immutable DTO linking one outlet id to its own id and created and modified times, with every
 * value fixed by the JSON constructor.
 */
using Weltetor.Wildcat.Shared.Dtos;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PricePresets;

[method: JsonConstructor]
public class PricePresetShareItem(Guid id, DateTime created, DateTime modified,Guid outletId) : IDto
{
    public Guid Id { get; } = id;

    public DateTime Created { get; } = created;

    public DateTime Modified { get;} = modified;

    public Guid OutletId { get; } = outletId;
  
}
