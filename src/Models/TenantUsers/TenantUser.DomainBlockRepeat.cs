/*
 * Marks TenantUser for MongoDb storage in the TenantUser collection at model version 1.1 and
 * provides the JSON constructor that rebuilds one. All eighteen arguments are assigned unchanged,
 * and the collections of authentications, outlets and permission groups are kept by reference.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "TenantUser",
        version: "1.1")]
    public partial class TenantUser : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Parameters bind to properties by name, ignoring case. Nullable ones such as
        /// identityUserId, disabled and deleted become null when their JSON property is absent.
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
            string? socialSecurityNumber,
            bool receiveBroadcastEmails,
            bool isSystemUser,
            Guid? integrationId,
            IntegrationTypes? integrationType,
            DateTime? disabled,
            DateTime? deleted,
            bool isTenantAdmin,
            IReadOnlyCollection<TenantUserAuthentication> authentications,
            IReadOnlyCollection<TenantUserOutlet> outlets,
            IReadOnlyCollection<TenantUserPermissionGroup> permissionGroups)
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
            // IntegrationId and IntegrationType are set independently; nothing here requires both
            // to be null or both to have a value.
            IntegrationId = integrationId;
            IntegrationType = integrationType;
            Disabled = disabled;
            Deleted = deleted;
            // IsTenantAdmin is stored alongside PermissionGroups with no check between the two.
            IsTenantAdmin = isTenantAdmin;
            Authentications = authentications;
            Outlets = outlets;
            PermissionGroups = permissionGroups;
        }
    }
}
