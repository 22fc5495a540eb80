using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

/// <summary>
/// Discount on a purchased product for the given outlets; one value per level, each may be null.
/// </summary>
public record PurchaseProductDiscount(
    Guid Id,
    DiscountTypes Type,
    decimal? AllValue,
    decimal? ProductValue,
    decimal? ProductGroupValue,
    IReadOnlyList<Guid> OutletIds);
