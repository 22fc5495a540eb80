/*
 * Upsell group entry holding a price, sort position and own-price flag.
 */
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

public record PurchaseProductUpsellGroup(Guid Id, PricePerUnit Price, SortPosition Position, bool HasOwnPrice);
