/*
 * Holds the MongoDB model for a way of payment, kept in the WayOfPayment collection at version
 * 1.0. It has a JSON constructor plus an account id lookup that walks both the method's own outlet
 * settings and those of each sub way of payment.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments
{
    [DatabaseModelProperties(DatabaseType.MongoDB, Version = "1.0", CollectionName = "WayOfPayment")]
    public partial class WayOfPayment : IArchiveModel, ICacheableDto
    {
        /// <summary>
        /// The deserializer fills this constructor by parameter name, and nothing is validated.
        /// </summary>
        [JsonConstructor]
        public WayOfPayment(Guid id, Guid tenantId, DateTime created, DateTime modified, DateTime? deleted, string name, string displayName, PaymentMethodTypes type, bool printSignatureReceipt, bool overrideAvailabilities, IReadOnlyCollection<WayOfPaymentOutletSettings> outletSettings, IReadOnlyCollection<SubWayOfPayment> subWayOfPayments)
        {
            Id = id;
            TenantId = tenantId;
            Created = created;
            Modified = modified;
            Deleted = deleted;
            Name = name;
            DisplayName = displayName;
            Type = type;
            PrintSignatureReceipt = printSignatureReceipt;
            OverrideAvailabilities = overrideAvailabilities;
            OutletSettings = outletSettings;
            SubWayOfPayments = subWayOfPayments;
        }




        /// <summary>
        /// Unlike the flat lookups on the other models, this one delegates to each outlet setting's
        /// own GetAccountIds and merges the results. For example, own settings giving {A, B} and a
        /// sub way of payment giving {B, C} produce {A, B, C}.
        /// </summary>
        public HashSet<Guid> GetAccountIds()
        {
            var accountIds = new HashSet<Guid>();

            if (this.OutletSettings != null)
            {
                foreach (var outletSetting in this.OutletSettings)
                {
                    accountIds.UnionWith(outletSetting.GetAccountIds());
                }
            }

            // Null collections at either level are skipped, so a method with neither kind of
            // setting returns an empty set.
            if (this.SubWayOfPayments != null)
            {
                foreach (var subWayOfPayment in this.SubWayOfPayments)
                {
                    if (subWayOfPayment.OutletSettings != null)
                    {
                        foreach (var outletSetting in subWayOfPayment.OutletSettings)
                        {
                            accountIds.UnionWith(outletSetting.GetAccountIds());
                        }
                    }
                }
            }
            return accountIds;
        }


    }
}
