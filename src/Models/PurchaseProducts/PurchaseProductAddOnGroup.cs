/*
 * Immutable record for a positioned group of add-on ingredients, with minimum and maximum amounts,
 * a multiple flag, an after-free price and an optional outlet.
 */
using System;
using System.Collections.Generic;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

public record PurchaseProductAddOnGroup(
    Guid Id,
    string Name,
    SortPosition Position,
    decimal MinimumAmount,
    decimal MaximumAmount,
    bool AllowMultiple,
    Money AfterFreePrice,
    string CustomerFacingName,
    Guid? OutletId,
    IReadOnlyList<PurchaseProductAddOnGroupIngredient> Ingredients);
