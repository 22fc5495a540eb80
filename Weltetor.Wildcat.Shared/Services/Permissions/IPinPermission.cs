namespace Weltetor.Wildcat.Shared.Services.Permissions;

/// <summary>A command that needs a permission at an outlet, optionally granted by another user's PIN.</summary>
public interface IPinPermission
{
    Guid OutletId { get; }
    string? PinOverride { get; }
}
