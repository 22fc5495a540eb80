/*
 * Immutable price entry for a purchase product, scoped by order format, client types, availability
 * hours, optional weekday, time period and outlet.
 */
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

#pragma warning disable CS8618

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts
{
	public record PurchaseProductPrice
	(
		Guid Id,
		OrderFormats OrderFormat,
		ClientAppTypes ClientTypes,
		bool HasAvailabilityHours,
		DayOfWeekTypes? DayOfWeek,
		TTimePeriod TimePeriod,
		PricePerUnit Price,
		SortPosition Position,
		Guid? OutletId
	);
}
