/*
 * Read-only company snapshot nested inside each MemberCompanyDetail, shaped like the Company
 * sub-document that the view pipeline there projects. TenantName comes from the joined tenant and
 * InvoiceAddress from the company's first active address. Either may be absent in the stored data,
 * so they can deserialize as null despite their non-nullable types. Newtonsoft.Json builds
 * instances through the annotated constructor.
 */
using System.Diagnostics.CodeAnalysis;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

using Newtonsoft.Json;

namespace Weltetor.Wildcat.MongoDb.Models.Companies.MemberCompanyDetails;

public class MemberCompany
{
    [JsonConstructor]
    public MemberCompany(
        Guid id,
        Guid tenantId,
        string tenantName,
        string name,
        string businessNumber,
        EmailAddress invoiceEmail,
        GeneralAddress invoiceAddress,
        Guid? originatingOutletId,
        string? defaultInvoiceReferenceNote,
        CompanyApprovalStatuses status)
    {
        Id = id;
        TenantId = tenantId;
        TenantName = tenantName;
        Name = name;
        BusinessNumber = businessNumber;
        InvoiceEmail = invoiceEmail;
        InvoiceAddress = invoiceAddress;
        OriginatingOutletId = originatingOutletId;
        DefaultInvoiceReferenceNote = defaultInvoiceReferenceNote;
        Status = status;
    }

    /// <summary>
    /// Leaves every property at its default; nothing in code calls it, so the suppression stops the
    /// analyzer from flagging it as unused.
    /// </summary>
    [SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Json Serialization")]
    private MemberCompany()
    {
    }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public string TenantName { get; }
    public string Name { get; }
    public string BusinessNumber { get; }
    public EmailAddress InvoiceEmail { get; }
    public GeneralAddress InvoiceAddress { get; }
    public Guid? OriginatingOutletId { get; }
    public string? DefaultInvoiceReferenceNote { get; }
    public CompanyApprovalStatuses Status { get; }
}
