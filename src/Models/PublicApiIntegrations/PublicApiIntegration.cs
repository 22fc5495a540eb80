/*
 * Marks PublicApiIntegration for MongoDb storage in the PublicApiIntegration collection at model
 * version 1.0 and supplies its JSON constructor. The serializer builds the nested Integrator,
 * EmailOverrideSettings, SmsOverrideSettings and WebHookUrl objects first and passes them in; each
 * argument is then stored unchanged.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PublicApiIntegrations
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "PublicApiIntegration",
        version: "1.0")]
    public partial class PublicApiIntegration : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// The hmacSecret parameter binds to HMACSecret because name matching ignores case.
        /// Parameters whose JSON property is absent get their default, so outletId and the nested
        /// settings objects may be null.
        /// </summary>
        [JsonConstructor]
        public PublicApiIntegration(
            Guid id,
            Guid tenantId,
            Guid? outletId,
            bool isActive,
            int errorCount,
            IntegrationCategories integrationCategory,
            List<WebHookUrl> webhookUrls,
            Integrator integrator,
            bool useProductJsonTemplate,
            string hmacSecret,
            EmailOverrideSettings emailOverrideSettings,
            SmsOverrideSettings smsOverrideSettings,
            string integrationTenantUserName,
            DateTime created,
            DateTime modified,
            bool syncInvoices)
        {
            Id = id;
            TenantId = tenantId;
            OutletId = outletId;
            IsActive = isActive;
            ErrorCount = errorCount;
            IntegrationCategory = integrationCategory;
            // The list passed in is kept by reference, so later changes made through it are
            // visible here.
            WebhookUrls = webhookUrls;
            Integrator = integrator;
            UseProductJsonTemplate = useProductJsonTemplate;
            HMACSecret = hmacSecret;
            EmailOverrideSettings = emailOverrideSettings;
            SmsOverrideSettings = smsOverrideSettings;
            IntegrationTenantUserName = integrationTenantUserName;
            Created = created;
            Modified = modified;
            SyncInvoices = syncInvoices;
        }
    }
}
