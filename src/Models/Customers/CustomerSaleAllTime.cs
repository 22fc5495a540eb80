/*
 * Immutable sales summary scoped to one outlet and tenant: total money spent, order counts split
 * into online and Pos, the first and last order times, and timestamps.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Newtonsoft.Json;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Customers;

public class CustomerSaleAllTime : IDto
{
    [JsonConstructor]
    public CustomerSaleAllTime(Guid id, DateTime created, DateTime modified, Guid outletId, Guid tenantId, Money totalSpent, int totalOnlineOrders, int totalPosOrders, DateTime firstOrder, DateTime lastOrder)
    {
        Id = id;
        Created = created;
        Modified = modified;
        OutletId = outletId;
        TenantId = tenantId;
        TotalSpent = totalSpent;
        // The two counts are kept apart; a combined figure is their sum, for example 3 online plus
        // 5 Pos gives 8 orders.
        TotalOnlineOrders = totalOnlineOrders;
        TotalPosOrders = totalPosOrders;
        // FirstOrder and LastOrder are not nullable, so every summary carries both times, even
        // when they are equal.
        FirstOrder = firstOrder;
        LastOrder = lastOrder;
    }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid OutletId { get; }
    public Guid TenantId { get; }
    public Money TotalSpent { get; }
    public int TotalOnlineOrders { get; }
    public int TotalPosOrders { get; }
    public DateTime FirstOrder { get; }
    public DateTime LastOrder { get; }
}
