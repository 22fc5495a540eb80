using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Company", Version = "1.5")]
public partial class Company : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
    /// <summary>
    /// Every parameter maps by name to a JSON property; gLN is spelled so that its name matches GLN
    /// when compared case-insensitively.
    /// </summary>
    [JsonConstructor]
    public Company(
        Guid tenantId,
        Guid id,
        string name,
        string businessNumber,
        EmailAddress invoiceEmail,
        string emailDomain,
        string defaultInvoiceReferenceNote,
        Guid? originatingOutletId,
        IntegrationTypes? originatingIntegrationType,
        List<CompanyAddress> addresses,
        string countryCode,
        string phoneNumber,
        DateTime created,
        DateTime modified,
        CompanyApprovalStatuses status,
        bool isDeleted,
        List<CompanyIntegration> integrations,
        List<CompanyMember> members,
        DateTime? deleted,
        bool allowFreeDelivery,
        string gLN,
        string companyReference,
        InvoiceOrderTypes? defaultInvoiceOrderType,
        long invoiceCount,
        Money totalSpent,
        DateTime? lastOrderedAt,
        List<CompanyOrderFormatCount> orderFormatCounts,
        List<CompanyGuestGroup> guestGroups)
    {
        TenantId = tenantId;
        Id = id;
        Name = name;
        BusinessNumber = businessNumber;
        InvoiceEmail = invoiceEmail;
        EmailDomain = emailDomain;
        DefaultInvoiceReferenceNote = defaultInvoiceReferenceNote;
        OriginatingOutletId = originatingOutletId;
        OriginatingIntegrationType = originatingIntegrationType;
        // All lists here are kept as the caller's own instances with no null fallback, so a
        // document lacking one of them leaves that property null and later changes to the caller's
        // list show through.
        Addresses = addresses;
        CountryCode = countryCode;
        PhoneNumber = phoneNumber;
        Created = created;
        Modified = modified;
        Status = status;
        // IsDeleted and Deleted are set independently; nothing here keeps them consistent with
        // each other.
        IsDeleted = isDeleted;
        Integrations = integrations;
        Members = members;
        Deleted = deleted;
        AllowFreeDelivery = allowFreeDelivery;
        GLN = gLN;
        CompanyReference = companyReference;
        DefaultInvoiceOrderType = defaultInvoiceOrderType;
        InvoiceCount = invoiceCount;
        // TotalSpent, InvoiceCount and LastOrderedAt are taken as given; no totals are recomputed
        // from orders at construction.
        TotalSpent = totalSpent;
        LastOrderedAt = lastOrderedAt;
        OrderFormatCounts = orderFormatCounts;
        GuestGroups = guestGroups;
    }
}
