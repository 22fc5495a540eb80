/*
 * Immutable fee settings for one outlet: the outlet id, an optional account id, voucher tracking
 * settings and five free-form custom strings, all set once by the constructor.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Fees;

public class FeeOutletSettings : IDto
{
    [JsonConstructor]
    public FeeOutletSettings(
        Guid id,
        Guid outletId,
        Guid? accountId,
        VoucherTracking voucherTracking,
        string custom1,
        string custom2,
        string custom3,
        string custom4,
        string custom5)
    {
        Id = id;
        OutletId = outletId;
        // AccountId is nullable, so an entry need not name an account.
        AccountId = accountId;
        VoucherTracking = voucherTracking;
        Custom1 = custom1;
        Custom2 = custom2;
        Custom3 = custom3;
        Custom4 = custom4;
        Custom5 = custom5;
    }

    public Guid Id { get; }
    public Guid OutletId { get; }
    public Guid? AccountId { get; }
    public VoucherTracking VoucherTracking { get; }
    /// <summary>
    /// Custom1 to Custom5 carry no fixed meaning in this model; they are stored and read back as
    /// plain strings.
    /// </summary>
    public string? Custom1 { get; }
    public string? Custom2 { get; }
    public string? Custom3 { get; }
    public string? Custom4 { get; }
    public string? Custom5 { get; }
}
