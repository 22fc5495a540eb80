/*
 * Holds one customer record for the MongoDB collection named Customer, built by System.Text.Json
 * through the [JsonConstructor] constructor. Apart from ArchiveMetadata, the record is read-only
 * once built. The constructor turns the three IEnumerable inputs into fresh lists, while
 * GuestGroups keeps whatever the caller passed, including null.
 */
namespace Weltetor.Wildcat.MongoDb.Models.Customers;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Customer", Version = "1.1")]
public partial class Customer : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Customer"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="identityUserId">.</param>
    /// <param name="name">.</param>
    /// <param name="email">.</param>
    /// <param name="languageCode">.</param>
    /// <param name="telephoneNumber">.</param>
    /// <param name="dateOfBirth">.</param>
    /// <param name="gender">.</param>
    /// <param name="deleted">.</param>
    /// <param name="disabled">.</param>
    /// <param name="companyCustomer">.</param>
    /// <param name="saleSourceId">.</param>
    /// <param name="addresses">.</param>
    /// <param name="messagingProviders">.</param>
    /// <param name="saleAllTime">.</param>
    [JsonConstructor]
    public Customer(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid identityUserId,
        PersonalName name,
        EmailAddress email,
        LanguageCode languageCode,
        string telephoneNumber,
        DateTime dateOfBirth,
        GenderTypes gender,
        DateTime? deleted,
        DateTime? disabled,
        bool companyCustomer,
        Guid? saleSourceId,
        IEnumerable<CustomerAddress> addresses,
        IEnumerable<CustomerMessagingProvider> messagingProviders,
        IEnumerable<CustomerSaleAllTime> saleAllTime,
        List<CustomerGuestGroup>? guestGroups)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.IdentityUserId = identityUserId;
        this.Name = name;
        this.Email = email;
        this.LanguageCode = languageCode;
        this.TelephoneNumber = telephoneNumber;
        // DateOfBirth is a non-nullable DateTime, so a document without this field gets the
        // serializer's default value, DateTime.MinValue.
        this.DateOfBirth = dateOfBirth;
        this.Gender = gender;
        this.Deleted = deleted;
        this.Disabled = disabled;
        this.CompanyCustomer = companyCustomer;
        this.SaleSourceId = saleSourceId;
        // ToList copies the sequence into a new list, so Addresses does not depend on a lazy or
        // shared source, and the null-conditional with ?? [] turns a null input into an empty
        // list; for example, null addresses give an empty Addresses, and three items give a new
        // three-item list.
        this.Addresses = addresses?.ToList() ?? [];
        this.MessagingProviders = messagingProviders?.ToList() ?? [];
        this.SaleAllTime = saleAllTime?.ToList() ?? [];
        // Unlike the three lines above, GuestGroups is neither copied nor defaulted, so it can be
        // null and shares the caller's list.
        GuestGroups = guestGroups;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid IdentityUserId { get; }
    public PersonalName Name { get; }
    public EmailAddress Email { get; }
    public LanguageCode LanguageCode { get; }
    public string TelephoneNumber { get; }
    public DateTime DateOfBirth { get; }
    public GenderTypes Gender { get; }
    /// <summary>
    /// Deleted and Disabled are separate nullable timestamps, and null means the value was not set.
    /// </summary>
    public DateTime? Deleted { get; }
    public DateTime? Disabled { get; }
    public bool CompanyCustomer { get; }
    public Guid? SaleSourceId { get; }
    /// <summary>
    /// Declared as IEnumerable but backed by the List built in the constructor, so repeated
    /// enumeration does not rerun the source sequence and the value is never null.
    /// </summary>
    public IEnumerable<CustomerAddress> Addresses { get; }
    public IEnumerable<CustomerMessagingProvider> MessagingProviders { get; }
    public IEnumerable<CustomerSaleAllTime> SaleAllTime { get; }
    public List<CustomerGuestGroup>? GuestGroups { get; }
}
