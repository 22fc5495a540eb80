using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Customers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Customer", Version = "1.1")]
public partial class Customer : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
    /// <summary>
    /// System.Text.Json binds each parameter to the JSON property of the same name,
    /// case-insensitively, so renaming a parameter without renaming its property makes that value
    /// arrive as its default.
    /// </summary>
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
        IEnumerable<CustomerAddress>? addresses,
        IEnumerable<CustomerMessagingProvider>? messagingProviders,
        IEnumerable<CustomerSaleAllTime>? saleAllTime,
        List<CustomerGuestGroup> guestGroups)
    {
        Id = id;
        Created = created;
        Modified = modified;
        IdentityUserId = identityUserId;
        Name = name;
        Email = email;
        LanguageCode = languageCode;
        TelephoneNumber = telephoneNumber;
        DateOfBirth = dateOfBirth;
        Gender = gender;
        Deleted = deleted;
        Disabled = disabled;
        CompanyCustomer = companyCustomer;
        SaleSourceId = saleSourceId;
        // Missing or null collections become empty lists, so readers of Addresses,
        // MessagingProviders and SaleAllTime never meet null; the lists are fresh copies, not the
        // caller's sequence.
        Addresses = addresses?.ToList() ?? [];
        MessagingProviders = messagingProviders?.ToList() ?? [];
        SaleAllTime = saleAllTime?.ToList() ?? [];
        // Unlike the three lists above, guestGroups is stored as passed, so a null here stays
        // null.
        GuestGroups = guestGroups;
    }
}
