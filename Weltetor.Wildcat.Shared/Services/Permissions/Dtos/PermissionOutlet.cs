/*
 * Pairs an outlet id with its tenant id; record equality compares both.
 */
namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

public record PermissionOutlet(Guid Id, Guid TenantId);
