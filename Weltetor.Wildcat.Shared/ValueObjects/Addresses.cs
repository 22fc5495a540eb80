/*
 * Four records with no members; instances of the same record always compare equal.
 */
namespace Weltetor.Wildcat.Shared.ValueObjects;

public record Address;

public record GeneralAddress;

public record Geofence;

public record GridPosition;
