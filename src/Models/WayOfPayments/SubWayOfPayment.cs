/*
 * Immutable DTO with an id, a name and a read-only collection of per-outlet settings; the
 * collection reference is stored as passed, so a null or empty one is kept.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments;

[method: JsonConstructor]
public class SubWayOfPayment(Guid id, string name,IReadOnlyCollection<SubWayOfPaymentOutletSettings> outletSettings) : IDto
{
    public Guid Id { get; } = id;

    public string Name { get; } = name;
  
    public  IReadOnlyCollection<SubWayOfPaymentOutletSettings> OutletSettings { get; } = outletSettings;
}
