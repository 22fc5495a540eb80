/*
 * Small id-and-name records identify ingredients and add-on groups, and three factories build
 * ProductModification with Type taken from the ProductModificationTypes constants. The primary
 * constructor stays public and accepts any Type string, so only the factories guarantee a known
 * kind. When a kind is read back, the Is* helpers compare it case-insensitively.
 */
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.Shared.Models.Sales.Modifications;

public record ProductIngredient(Guid Id, Name Name);

public record ProductAddOnGroup(Guid Id, Name Name);

/// <summary>One change to a sold product: an added, removed or replaced ingredient with its price.</summary>
public record ProductModification(string Type, ProductIngredient Ingredient, ProductIngredient? ReplacementIngredient, ProductAddOnGroup? AddOnGroup,
    Quantity Quantity, Quantity FreeAmount, Money Price, Money? MaterialCost, SortPosition Position)
{
    /// <summary>
    /// The only factory that sets AddOnGroup and takes Quantity and FreeAmount from the caller;
    /// ReplacementIngredient stays null.
    /// </summary>
    public static ProductModification CreateAddIngredientModification(ProductIngredient ingredient, ProductAddOnGroup addOnGroup, Quantity quantity,
        Quantity freeAmount, Money price, Money? materialCost, SortPosition position)
        => new(ProductModificationTypes.Add, ingredient, null, addOnGroup, quantity, freeAmount, price, materialCost, position);

    /// <summary>
    /// Quantity is fixed at 1 and FreeAmount at zero; AddOnGroup and ReplacementIngredient both
    /// stay null.
    /// </summary>
    public static ProductModification CreateRemoveIngredientModification(ProductIngredient ingredient, Money price, Money? materialCost, SortPosition position)
        => new(ProductModificationTypes.Remove, ingredient, null, null, new Quantity(1m), Quantity.Zero, price, materialCost, position);

    /// <summary>
    /// Uses the same fixed quantity of 1 and free amount of zero as Remove, but
    /// ReplacementIngredient holds the substitute.
    /// </summary>
    public static ProductModification CreateReplaceIngredientModification(ProductIngredient ingredient, ProductIngredient replacementIngredient,
        Money price, Money? materialCost, SortPosition position)
        => new(ProductModificationTypes.Replace, ingredient, replacementIngredient, null, new Quantity(1m), Quantity.Zero, price, materialCost, position);
}

/// <summary>The kinds of product modification, as named in a modification request.</summary>
public static class ProductModificationTypes
{
    public const string Add = "Add";
    public const string Remove = "Remove";
    public const string Replace = "Replace";

    /// <summary>
    /// Ordinal ignore-case comparison: "add" and "ADD" match, while null and "Added" do not.
    /// </summary>
    public static bool IsAdd(string modification) => string.Equals(modification, Add, StringComparison.OrdinalIgnoreCase);

    public static bool IsRemove(string modification) => string.Equals(modification, Remove, StringComparison.OrdinalIgnoreCase);

    public static bool IsReplace(string modification) => string.Equals(modification, Replace, StringComparison.OrdinalIgnoreCase);
}
