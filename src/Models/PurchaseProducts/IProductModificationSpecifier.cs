/*
 * Read-only product modification: Modification text, optional ingredient, add-on group and
 * replacement ids, description, quantity, free amount and an optional price override.
 */
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;

public interface IProductModificationSpecifier
{
    string Modification { get; }
    Guid? IngredientId { get; }
    Guid? AddAddOnGroupId { get; }
    Guid? ReplaceIngredientId { get; }
    string Description { get; }
    Quantity Quantity { get; }
    Quantity FreeAmount { get; }
    decimal? OverridePrice { get; }
}
