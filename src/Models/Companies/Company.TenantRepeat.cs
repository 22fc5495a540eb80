/*
 * Rebuilds a company record, kept in the tenant database's "Company" collection at model version
 * 1.3, when it is read back from JSON. The constructor copies each parameter into the property of
 * the same name, without validation or defaults, so nulls stay null and the lists are stored as
 * the same instances the caller passed.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using MongoDB.Bson.Serialization.Attributes;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

[DatabaseModelProperties(DatabaseType.Tenant, CollectionName = "Company", Version = "1.3")]
public partial class Company : IArchiveModel, ICacheableDto
{
    /// <summary>
    /// System.Text.Json matches these parameter names to JSON property names without regard to
    /// case, so gLN fills GLN; a parameter with no matching JSON value gets its type's default.
    /// </summary>
    [JsonConstructor]
    public Company(Guid tenantId, Guid id, string name, string businessNumber, EmailAddress invoiceEmail, string emailDomain, string defaultInvoiceReferenceNote, Guid? originatingOutletId, IntegrationTypes? originatingIntegrationType, List<CompanyAddress> addresses, string countryCode, string phoneNumber, DateTime created, DateTime modified, CompanyApprovalStatuses status, bool isDeleted, List<CompanyIntegration> integrations, List<CompanyMember> members, DateTime? deleted, bool allowFreeDelivery, string gLN, string companyReference, InvoiceOrderTypes? defaultInvoiceOrderType, Guid? menuTreeId)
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
        // Deleted is taken as given and not checked against IsDeleted, so the two can disagree.
        Deleted = deleted;
        AllowFreeDelivery = allowFreeDelivery;
        GLN = gLN;
        CompanyReference = companyReference;
        DefaultInvoiceOrderType = defaultInvoiceOrderType;
        MenuTreeId = menuTreeId;
    }
}
