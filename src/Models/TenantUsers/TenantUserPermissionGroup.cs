/*
 * Immutable DTO linking a permission group id to an optional outlet id; a null OutletId leaves the
 * entry without an outlet.
 */
using Weltetor.Wildcat.Shared.Dtos;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers;

[method: JsonConstructor]
public class TenantUserPermissionGroup(Guid id, Guid permissionGroupId, Guid? outletId) : IDto
{
    public Guid Id { get; }=id;

    public Guid PermissionGroupId { get; }=permissionGroupId;

    public Guid? OutletId { get; }=outletId;
}
