/*
 * Sub-product variant holding its ordered product, a main-variant flag, and regular and override
 * price and material cost.
 */
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

public record PurchaseProductSubProductVariant(
    Guid Id,
    bool IsMainVariant,
    OrderedProduct Product,
    PricePerUnit Price,
    PricePerUnit MaterialCost,
    PricePerUnit OverridePrice,
    PricePerUnit OverrideMaterialCost);
