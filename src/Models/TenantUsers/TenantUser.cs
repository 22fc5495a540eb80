/*
 * Carries a tenant user record: identity link, email, name, flags, integration ids, disabled and
 * deleted timestamps, and collections of authentications, outlets, permission groups and product
 * favourites. All of it is set through the constructor, with ArchiveMetadata settable afterwards.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "TenantUser", Version = "1.2")]
public partial class TenantUser : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid? IdentityUserId { get; }
    public EmailAddress Email { get; }
    public PersonalName Name { get; }
    public string SocialSecurityNumber { get; }
    public bool ReceiveBroadcastEmails { get; }
    public bool IsSystemUser { get; }
    /// <summary>
    /// IntegrationId and IntegrationType are independent nullables; nothing here requires both or
    /// neither.
    /// </summary>
    public Guid? IntegrationId { get; }
    public IntegrationTypes? IntegrationType { get; }
    public DateTime? Disabled { get; }
    public DateTime? Deleted { get; }
    public bool IsTenantAdmin { get; }
    /// <summary>
    /// Declared non-nullable, yet binds to null like the three collections below when an older
    /// document lacks the element, because the convention gives each member its default value.
    /// </summary>
    public IReadOnlyCollection<TenantUserAuthentication> Authentications { get; }
    public IReadOnlyCollection<TenantUserOutlet>? Outlets { get; }
    public IReadOnlyCollection<TenantUserPermissionGroup>? PermissionGroups { get; }
    public IReadOnlyCollection<TenantUserProductFavourite>? ProductFavourites { get; }

    /// <summary>
    /// Parameter names match the properties above case-insensitively, which
    /// JsonConstructorConvention needs before it maps this constructor; a parameter added without a
    /// matching property leaves the type with no mapped constructor.
    /// </summary>
    [JsonConstructor]
    public TenantUser(
        Guid id,
        Guid tenantId,
        DateTime created,
        DateTime modified,
        Guid? identityUserId,
        EmailAddress email,
        PersonalName name,
        string socialSecurityNumber,
        bool receiveBroadcastEmails,
        bool isSystemUser,
        Guid? integrationId,
        IntegrationTypes? integrationType,
        DateTime? disabled,
        DateTime? deleted,
        bool isTenantAdmin,
        IReadOnlyCollection<TenantUserAuthentication> authentications,
        IReadOnlyCollection<TenantUserOutlet>? outlets,
        IReadOnlyCollection<TenantUserPermissionGroup>? permissionGroups,
        IReadOnlyCollection<TenantUserProductFavourite>? productFavourites)
    {
        Id = id;
        TenantId = tenantId;
        Created = created;
        Modified = modified;
        IdentityUserId = identityUserId;
        Email = email;
        Name = name;
        SocialSecurityNumber = socialSecurityNumber;
        ReceiveBroadcastEmails = receiveBroadcastEmails;
        IsSystemUser = isSystemUser;
        IntegrationId = integrationId;
        IntegrationType = integrationType;
        // Disabled and Deleted are stored as given; no flag is derived from them here.
        Disabled = disabled;
        Deleted = deleted;
        IsTenantAdmin = isTenantAdmin;
        Authentications = authentications;
        this.Outlets = outlets;
        this.PermissionGroups = permissionGroups;
        ProductFavourites = productFavourites;
    }
}
