/*
 * Per-outlet price and material cost for a sub-product, with its own override-price flag.
 */
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

public record PurchaseProductSubProductOverride(
    Guid OutletId,
    PricePerUnit Price,
    PricePerUnit MaterialCost,
    bool UseOverridePrice);
