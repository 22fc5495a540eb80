/*
 * Immutable DTO of per-outlet payment settings: optional account, fee and payout account ids,
 * voucher tracking, five free text fields and an IsAvailable flag, all set through the JSON
 * constructor. GetAccountIds collects the account ids that are set.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments;

[method: JsonConstructor]
public class WayOfPaymentOutletSettings(Guid id, Guid outletId, Guid? accountId, VoucherTracking? voucherTracking, Guid? feeAccountId, Guid? payoutAccountId, string? custom1, string? custom2, string? custom3, string? custom4, string? custom5, bool isAvailable) : IDto
{
    public Guid Id { get; }=id;

    public Guid OutletId { get;}=outletId;

    public Guid? AccountId { get; }=accountId;

    public VoucherTracking? VoucherTracking { get; }=voucherTracking;

    public Guid? FeeAccountId { get; }=feeAccountId;

    public Guid? PayoutAccountId { get;}=payoutAccountId;

    public string? Custom1 { get; }=custom1;

    public string? Custom2 { get; }=custom2;

    public string? Custom3 { get; }=custom3;

    public string? Custom4 { get;}=custom4;

    public string? Custom5 {get; }=custom5;

    public bool IsAvailable { get;}=isAvailable;

    /// <summary>
    /// Returns a new set on each call holding every non-null id among AccountId, FeeAccountId and
    /// PayoutAccountId; duplicates merge, so A, B, A yields {A, B}, and the set is empty when all
    /// three are null.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        var result = new HashSet<Guid>();

        if (AccountId.HasValue)
        {
            result.Add(AccountId.Value);
        }

        if (FeeAccountId.HasValue)
        {
            result.Add(FeeAccountId.Value);
        }

        if (PayoutAccountId.HasValue)
        {
            result.Add(PayoutAccountId.Value);
        }

        return result;
    }

}
