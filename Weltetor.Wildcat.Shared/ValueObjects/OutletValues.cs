/*
 * Four member-less records, so any two instances of one record compare equal.
 */
namespace Weltetor.Wildcat.Shared.ValueObjects;

public record OutletOptions;

public record TipSettings;

public record VoucherTracking;

public record Environment;
