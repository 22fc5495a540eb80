/*
 * Immutable record for one ingredient in an add-on group: its position, three Money values and a
 * HasOwnPrice flag.
 */
using System;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

public record PurchaseProductAddOnGroupIngredient(
    Guid Id,
    string Name,
    SortPosition Position,
    Money OwnPrice,
    Money IngredientPrice,
    Money MaterialCost,
    bool HasOwnPrice);
