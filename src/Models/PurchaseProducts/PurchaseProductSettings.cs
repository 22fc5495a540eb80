/*
 * Immutable purchase product settings, optionally per outlet, for open pricing, auto-accept and
 * dynamic add-on limits.
 */
#pragma warning disable CS8618

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts
{
	public record PurchaseProductSettings
	(
		Guid? OutletId,
		bool IsOpenPrice,
		bool AutoAccept,
		bool AllowDynamicPricing,
		int? MaximumIngredientsForDynamicAddons
	);
}
