/*
 * Immutable DTO with its own id and an optional outlet id, which may be null.
 */
using Weltetor.Wildcat.Shared.Dtos;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers;

[method: JsonConstructor]
public class TenantUserOutlet(Guid id, Guid? outletId) : IDto
{
    public Guid Id { get; }=id;

    public Guid? OutletId { get; }=outletId;
   
}
