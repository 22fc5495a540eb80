/*
 * Immutable sub-product entry of a purchase product: product, optional variant, override-price and
 * mandatory-addon flags, position, quantity, taxes, variants and per-outlet overrides.
 */
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

public record PurchaseProductSubProduct(
    Guid Id,
    Guid ProductId,
    Guid? ProductVariantId,
    bool UseOverridePrice,
    bool HasMandatoryAddonGroups,
    SortPosition Position,
    Quantity Quantity,
    IReadOnlyList<UsedTax> Taxes,
    IReadOnlyList<PurchaseProductSubProductVariant> SubProductVariants,
    IReadOnlyList<PurchaseProductSubProductOverride> OutletOverrides);
