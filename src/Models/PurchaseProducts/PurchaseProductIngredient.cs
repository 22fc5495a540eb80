using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

/// <summary>
/// Ingredient of a purchased product; a mandatory one cannot be removed.
/// </summary>
public record PurchaseProductIngredient(
    Guid Id,
    string Name,
    bool IsMandatory,
    Money Price,
    SortPosition Position,
    IReadOnlyList<PurchaseProductReplacementIngredient> Replacements);
