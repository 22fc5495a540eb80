/*
 * Rebuilds a Company from JSON for the MongoDB collection Company at model version 1.2. The
 * constructor copies from its arguments, unchanged, the business identity, invoicing defaults,
 * originating outlet and integration, addresses, contact data, approval status, integrations,
 * members and the delivery and reference settings.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "Company", Version = "1.2")]
public partial class Company : IArchiveModel
{
    /// <summary>
    /// The parameter gLN binds to the GLN property because System.Text.Json matches constructor
    /// parameters to properties case-insensitively, so keep parameter names aligned when adding
    /// fields. isDeleted and deleted are separate arguments stored independently, so neither sets
    /// the other. The nullable originatingOutletId, originatingIntegrationType and
    /// defaultInvoiceOrderType stay null when not supplied.
    /// </summary>
    [JsonConstructor]
    public Company
    (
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
        InvoiceOrderTypes? defaultInvoiceOrderType)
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
        Addresses = addresses;
        CountryCode = countryCode;
        PhoneNumber = phoneNumber;

        Created = created;
        Modified = modified;
        Status = status;
        IsDeleted = isDeleted;
        Integrations = integrations;
        Members = members;

        Deleted = deleted;
        AllowFreeDelivery = allowFreeDelivery;
        GLN = gLN;
        CompanyReference = companyReference;
        DefaultInvoiceOrderType = defaultInvoiceOrderType;
    }
}
