/*
 * Immutable DTO of per-outlet settings for a sub payment entry: three optional account ids,
 * voucher tracking and five free text fields, set through the JSON constructor. GetAccountIds
 * gathers whichever of the three account ids are present into one set.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments
{
    [method: JsonConstructor]
    public class SubWayOfPaymentOutletSettings(Guid id, Guid outletId, Guid? accountId, VoucherTracking? voucherTracking, Guid? feeAccountId, Guid? payoutAccountId, string? custom1, string? custom2, string? custom3, string? custom4, string? custom5) : IDto
    {
        public Guid Id { get; } = id;

        public Guid OutletId { get; } = outletId;

        public Guid? AccountId { get; } = accountId;

        public Shared.ValueObjects.VoucherTracking? VoucherTracking { get; } = voucherTracking;

        public Guid? FeeAccountId { get; } = feeAccountId;

        public Guid? PayoutAccountId { get; } = payoutAccountId;

        public string? Custom1 { get; } = custom1;

        public string? Custom2 { get; } = custom2;

        public string? Custom3 { get; } = custom3;

        public string? Custom4 { get; } = custom4;

        public string? Custom5 { get; } = custom5;

        /// <summary>
        /// Builds a new set on each call from AccountId, FeeAccountId and PayoutAccountId, skipping
        /// nulls; equal ids merge, so A, A and null give one element, and three nulls give an empty
        /// set.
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
}
