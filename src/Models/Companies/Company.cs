/*
 * Holds one company record for the MongoDB collection named Company, version 1.5, built by
 * System.Text.Json through the [JsonConstructor] constructor. Every property except
 * ArchiveMetadata is get-only, so its values are fixed once the constructor has run.
 * ArchiveMetadata is the one member that can be set afterwards. The list properties still hand out
 * the list instances that were passed in, so their contents can change later.
 */
namespace Weltetor.Wildcat.MongoDb.Models.Companies;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Company", Version = "1.5")]
public partial class Company : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Company"/> class.
    /// </summary>
    /// <param name="tenantId">.</param>
    /// <param name="id">.</param>
    /// <param name="name">.</param>
    /// <param name="businessNumber">.</param>
    /// <param name="invoiceEmail">.</param>
    /// <param name="emailDomain">.</param>
    /// <param name="defaultInvoiceReferenceNote">.</param>
    /// <param name="originatingOutletId">.</param>
    /// <param name="originatingIntegrationType">.</param>
    /// <param name="addresses">.</param>
    /// <param name="countryCode">.</param>
    /// <param name="phoneNumber">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="status">.</param>
    /// <param name="isDeleted">.</param>
    /// <param name="integrations">.</param>
    /// <param name="members">.</param>
    /// <param name="deleted">.</param>
    /// <param name="allowFreeDelivery">.</param>
    /// <param name="gLN">.</param>
    /// <param name="companyReference">.</param>
    /// <param name="defaultInvoiceOrderType">.</param>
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
        long? invoiceCount,
        Money? totalSpent,
        DateTime? lastOrderedAt,
        List<CompanyOrderFormatCount>? orderFormatCounts,
        List<CompanyGuestGroup>? guestGroups,
        Guid? menuTreeId)
    {
        // System.Text.Json matches each constructor parameter to a property by name, ignoring
        // case, so gLN binds to GLN and tenantId binds to TenantId; renaming only one side breaks
        // that binding during deserialization.
        this.TenantId = tenantId;
        this.Id = id;
        this.Name = name;
        this.BusinessNumber = businessNumber;
        this.InvoiceEmail = invoiceEmail;
        this.EmailDomain = emailDomain;
        this.DefaultInvoiceReferenceNote = defaultInvoiceReferenceNote;
        this.OriginatingOutletId = originatingOutletId;
        this.OriginatingIntegrationType = originatingIntegrationType;
        // The list is stored as the same instance the caller passed, not a copy, so later changes
        // made through that reference show up in Addresses; the same holds for Integrations and
        // Members.
        this.Addresses = addresses;
        this.CountryCode = countryCode;
        this.PhoneNumber = phoneNumber;
        this.Created = created;
        this.Modified = modified;
        this.Status = status;
        // IsDeleted and Deleted are set independently from separate inputs; nothing here derives
        // one from the other.
        this.IsDeleted = isDeleted;
        this.Integrations = integrations;
        this.Members = members;
        this.Deleted = deleted;
        this.AllowFreeDelivery = allowFreeDelivery;
        this.GLN = gLN;
        this.CompanyReference = companyReference;
        this.DefaultInvoiceOrderType = defaultInvoiceOrderType;
        // When the JSON lacks a field, System.Text.Json passes the parameter's default value, so
        // these nullable values come out as null for documents that do not contain them.
        InvoiceCount = invoiceCount;
        TotalSpent = totalSpent;
        LastOrderedAt = lastOrderedAt;
        OrderFormatCounts = orderFormatCounts;
        GuestGroups = guestGroups;
        MenuTreeId = menuTreeId;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid TenantId { get; }
    public Guid Id { get; }
    public string Name { get; }
    public string BusinessNumber { get; }
    public EmailAddress InvoiceEmail { get; }
    public string EmailDomain { get; }
    public string DefaultInvoiceReferenceNote { get; }
    public Guid? OriginatingOutletId { get; }
    public IntegrationTypes? OriginatingIntegrationType { get; }
    /// <summary>
    /// Get-only stops reassignment but not mutation: callers can still add or remove items in
    /// Addresses, Integrations and Members.
    /// </summary>
    public List<CompanyAddress> Addresses { get; }
    public string CountryCode { get; }
    public string PhoneNumber { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public CompanyApprovalStatuses Status { get; }
    public bool IsDeleted { get; }
    public List<CompanyIntegration> Integrations { get; }
    public List<CompanyMember> Members { get; }
    public DateTime? Deleted { get; }
    public bool AllowFreeDelivery { get; }
    public string GLN { get; }
    public string CompanyReference { get; }
    public InvoiceOrderTypes? DefaultInvoiceOrderType { get; }
    /// <summary>
    /// Null here means no value was supplied, and for InvoiceCount that is distinct from a count of
    /// zero.
    /// </summary>
    public long? InvoiceCount { get; }
    public Money? TotalSpent { get; }
    public DateTime? LastOrderedAt { get; }
    /// <summary>
    /// OrderFormatCounts and GuestGroups may be null as well as empty, so readers must check for
    /// null before iterating.
    /// </summary>
    public List<CompanyOrderFormatCount>? OrderFormatCounts { get; }
    public List<CompanyGuestGroup>? GuestGroups { get; }
    public Guid? MenuTreeId { get; }
}
