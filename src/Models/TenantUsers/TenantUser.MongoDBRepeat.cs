/*
 * Holds the MongoDB model for a user inside a tenant, kept in the TenantUser collection at version
 * 1.0 with the archive and cacheable contracts. The only logic shown is a JSON constructor that
 * copies every field straight onto the instance. Identity link, integration link, disabled and
 * deleted timestamps are nullable, so an unset value simply stays null. The authentication and
 * outlet lists are also declared nullable, while the permission group list is not.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers
{
    [DatabaseModelProperties(DatabaseType.MongoDB, Version = "1.0", CollectionName = "TenantUser")]
    public partial class TenantUser : IArchiveModel, ICacheableDto
    {
        /// <summary>
        /// System.Text.Json picks this constructor and fills it by matching parameter names to
        /// properties. No argument is validated or defaulted, so nulls and empty strings are stored
        /// exactly as read.
        /// </summary>
        [JsonConstructor]
        public TenantUser(Guid id, Guid tenantId, DateTime created, DateTime modified, Guid? identityUserId, EmailAddress email, PersonalName name, string socialSecurityNumber, bool receiveBroadcastEmails, bool isSystemUser, Guid? integrationId, IntegrationTypes? integrationType, DateTime? disabled, DateTime? deleted, bool isTenantAdmin, IReadOnlyCollection<TenantUserAuthentication>? authentications, IReadOnlyCollection<TenantUserOutlet>? outlets, IReadOnlyCollection<TenantUserPermissionGroup> permissionGroups)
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
            Disabled = disabled;
            Deleted = deleted;
            IsTenantAdmin = isTenantAdmin;
            Authentications = authentications;
            Outlets = outlets;
            PermissionGroups = permissionGroups;
        }
    }
}
