/*
 * Immutable replacement ingredient with its name, price, material cost and sort position.
 */
using Weltetor.Wildcat.Shared.ValueObjects;

#pragma warning disable CS8618

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts
{
	public record PurchaseProductReplacementIngredient
	(
		Guid Id,
		string Name,
		Money Price,
		Money MaterialCost,
		SortPosition Position
	);
}
