/*
 * Marks ProductGroup for MongoDb storage in the ProductGroup collection at model version 1.1 and
 * gives it a JSON constructor that stores its arguments unchanged. It adds three lookups over
 * OutletSettings that resolve account ids by outlet. Each lookup treats a null OutletSettings as
 * having no settings and skips settings without an AccountId.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "ProductGroup",
        version: "1.1")]
    public partial class ProductGroup : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Parameters bind to properties by name, ignoring case; the collections are kept by
        /// reference.
        /// </summary>
        [JsonConstructor]
        public ProductGroup(
            Guid id,
            DateTime created,
            DateTime modified,
            Guid tenantId,
            string name,
            DateTime? deleted,
            ProductGroupTypes type,
            bool isSystemProductGroup,
            IReadOnlyCollection<ProductGroupTax> taxes,
            IReadOnlyCollection<ProductGroupOutletSettings> outletSettings,
            IReadOnlyCollection<ProductGroupTag> tags)
        {
            Id = id;
            Created = created;
            Modified = modified;
            TenantId = tenantId;
            Name = name;
            Deleted = deleted;
            Type = type;
            IsSystemProductGroup = isSystemProductGroup;
            Taxes = taxes;
            OutletSettings = outletSettings;
            Tags = tags;
        }

        /// <summary>
        /// Returns the AccountId of the first setting for the outlet, or null when OutletSettings
        /// is null or no setting matches. If that first match has no account, null is returned even
        /// when a later match has one.
        /// </summary>
        public Guid? GetAccountId(Guid outletId)
        {
            var settings = OutletSettings?.FirstOrDefault((setting) => setting.OutletId == outletId);
            return settings?.AccountId;
        }

        /// <summary>
        /// Collects every distinct non-null AccountId across all outlets; for settings (A, X), (B,
        /// X), (C, none) the result is {X}.
        /// </summary>
        public HashSet<Guid> GetAccountIds()
        {
            if (OutletSettings == null)
            {
                return new HashSet<Guid>();
            }

            var result = new HashSet<Guid>();
            foreach (var setting in OutletSettings)
            {
                if (setting.AccountId != null)
                {
                    result.Add((Guid)setting.AccountId);
                }
            }

            return result;
        }

        /// <summary>
        /// Works like the overload above but only over settings whose OutletId equals outletId;
        /// with (A, X), (A, Y), (B, Z) and outletId A the result is {X, Y}.
        /// </summary>
        public HashSet<Guid> GetAccountIds(Guid outletId)
        {
            if (OutletSettings == null)
            {
                return new HashSet<Guid>();
            }

            var result = new HashSet<Guid>();
            foreach (var setting in OutletSettings.Where((setting) => setting.OutletId == outletId))
            {
                if (setting.AccountId != null)
                {
                    result.Add((Guid)setting.AccountId);
                }
            }

            return result;
        }
    }
}
