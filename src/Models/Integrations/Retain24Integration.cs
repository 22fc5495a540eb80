/*
 * Holds one tenant's Retain24 integration record with an optional outlet and an active flag; its
 * values are fixed once constructed.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

/// <summary>
/// Retain24 integration record for a tenant, optionally for one outlet.
/// </summary>
public class Retain24Integration : IDto
{
    /// <summary>
    /// System.Text.Json fills these parameters by name when reading JSON, because the get-only
    /// properties below cannot be set afterwards.
    /// </summary>
    [JsonConstructor]
    public Retain24Integration(
        Guid id,
        Guid tenantId,
        Guid? outletId,
        bool isActive)
    {
        Id = id;
        TenantId = tenantId;
        OutletId = outletId;
        IsActive = isActive;
    }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public Guid? OutletId { get; }
    public bool IsActive { get; }
}
