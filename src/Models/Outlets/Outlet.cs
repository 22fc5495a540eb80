/*
 * Defines the MongoDB model for an outlet, stored in the Outlet collection at version 1.1. The
 * class carries the outlet's identity, contact, ordering, payment and delivery data. Every
 * property is get-only, so the constructor marked for System.Text.Json is the only place any of
 * them gets a value. ArchiveMetadata is the one settable member, so archive code can attach
 * metadata after the object is built. The class holds no logic: it stores whatever the
 * deserializer or caller supplies.
 */
using Weltetor.Wildcat.Shared.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Outlet", Version = "1.1")]
public partial class Outlet : IArchiveModel
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// System.Text.Json matches these 43 parameters to the properties below by name, ignoring case,
    /// and each parameter type must fit its property's type. Adding a property that must be read
    /// from storage therefore needs a matching parameter here and an assignment in the body.
    /// </summary>
    [JsonConstructor]
    public Outlet(
        Guid id, 
        Guid tenantId,
        DateTime created, 
        DateTime modified,
        string name, 
        string timeZoneId, 
        IReadOnlyCollection<OpeningHours> openingHours,
        DateTime? disabled,
        DateTime? deleted,
        string legalName,
        Address address,
        string telephoneNumber,
        string businessNumber,
        OutletOptions options,
        string urlSlug,
        TimeOnly autoOrderVoucherBasisTime,
        bool generateAutoOrderVoucherBasis,
        VoucherTracking voucherTracking,
        string verificationSeries,
        TipSettings tipSettings,
        EmailAddress? email,
        Guid? logoId,
        string color,
        string smsSenderId, 
        string languageCode,
        Guid? headerImageId,
        Guid? accountManagerId,
        AdyenPaymentSettings paymentSettings,
        bool showAvailableProductsFromOtherOrderFormats,
        bool available,
        int autoAcceptOrderModes,
        OrderFormats supportedOrderFormats,
        OrderFormats disabledOrderFormats,
        int blockedVisibilities,
        DateTime? lastOrderFromCheckout,
        DateTime? lastOrderFromCheck,
        Geofence deliveryArea,
        IReadOnlyCollection<OutletCuisine> cuisines,
        IReadOnlyCollection<OutletFee> fees,
        IReadOnlyCollection<OrderDeclineReason> declineReasons,
        IReadOnlyCollection<OutletOrderFormatSettings> orderFormatSettings,
        IReadOnlyCollection<OutletSettings> settings)
    {
        // No argument is validated. Each collection parameter is stored as the reference passed
        // in, so the object keeps the caller's collection instances rather than building new ones.
        this.Id = id; 
        this.TenantId = tenantId;
        this.Created = created;
        this.Modified = modified;
        this.Name = name;
        this.TimeZoneId = timeZoneId;
        this.OpeningHours = openingHours;
        this.Disabled = disabled;
        this.Deleted = deleted;
        this.LegalName = legalName;
        this.Address = address;
        this.TelephoneNumber = telephoneNumber;
        this.BusinessNumber = businessNumber;
        this.Options = options;
        this.UrlSlug = urlSlug;
        this.AutoOrderVoucherBasisTime = autoOrderVoucherBasisTime;
        this.GenerateAutoOrderVoucherBasis = generateAutoOrderVoucherBasis;
        this.VoucherTracking = voucherTracking;
        this.VerificationSeries = verificationSeries;
        this.TipSettings = tipSettings;
        this.Email = email;
        this.LogoId = logoId;
        this.Color = color;
        this.SmsSenderId = smsSenderId;
        this.LanguageCode = languageCode;
        this.HeaderImageId = headerImageId;
        this.AccountManagerId = accountManagerId;
        this.PaymentSettings = paymentSettings;
        this.ShowAvailableProductsFromOtherOrderFormats = showAvailableProductsFromOtherOrderFormats;
        this.Available = available;
        this.AutoAcceptOrderModes = autoAcceptOrderModes;
        this.SupportedOrderFormats = supportedOrderFormats;
        this.DisabledOrderFormats = disabledOrderFormats;
        this.BlockedVisibilities = blockedVisibilities;
        this.LastOrderFromCheckout = lastOrderFromCheckout;
        this.LastOrderFromCheck = lastOrderFromCheck;
        this.DeliveryArea = deliveryArea;
        this.Cuisines = cuisines;
        this.Fees = fees;
        this.DeclineReasons = declineReasons;
        this.OrderFormatSettings = orderFormatSettings;
        this.Settings = settings;
    }

    /// <summary>
    /// These properties have no setters, so a changed outlet must be rebuilt through the
    /// constructor rather than edited in place.
    /// </summary>
    public Guid Id { get; }
    public Guid TenantId { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public string Name { get; }
    public string TimeZoneId { get; }
    /// <summary>
    /// The collection properties are declared non-nullable, unlike the nullable collections on the
    /// other models. Even so, nothing in the constructor rejects a null value.
    /// </summary>
    public IReadOnlyCollection<OpeningHours> OpeningHours { get; }
    public DateTime? Disabled { get; }
    public DateTime? Deleted { get; }
    public string LegalName { get; }
    public Address Address { get; }
    public string TelephoneNumber { get; }
    public string BusinessNumber { get; }
    public OutletOptions Options { get; }
    public string UrlSlug { get; }
    public TimeOnly AutoOrderVoucherBasisTime { get; }
    public bool GenerateAutoOrderVoucherBasis { get; }
    public VoucherTracking VoucherTracking { get; }
    public string VerificationSeries { get; }
    public TipSettings TipSettings { get; }
    public EmailAddress? Email { get; }
    public Guid? LogoId { get; }
    public string Color { get; }
    public string SmsSenderId { get; }
    public string LanguageCode { get; }
    public Guid? HeaderImageId { get; }
    public Guid? AccountManagerId { get; }
    public AdyenPaymentSettings PaymentSettings { get; }
    public bool ShowAvailableProductsFromOtherOrderFormats { get; }
    public bool Available { get; }
    /// <summary>
    /// This value is kept as a raw int rather than an enum, so any number read from storage is
    /// stored unchanged.
    /// </summary>
    public int AutoAcceptOrderModes { get; }
    /// <summary>
    /// SupportedOrderFormats and DisabledOrderFormats are set independently. Nothing here checks
    /// whether they overlap or whether one contains the other.
    /// </summary>
    public OrderFormats SupportedOrderFormats { get; }
    public OrderFormats DisabledOrderFormats { get; }
    /// <summary>
    /// Like AutoAcceptOrderModes, this is a plain int with no range check.
    /// </summary>
    public int BlockedVisibilities { get; }
    /// <summary>
    /// The two last-order timestamps are nullable and are stored exactly as supplied.
    /// </summary>
    public DateTime? LastOrderFromCheckout { get; }
    public DateTime? LastOrderFromCheck { get; }
    public Geofence DeliveryArea { get; }
    public IReadOnlyCollection<OutletCuisine> Cuisines { get; }
    public IReadOnlyCollection<OutletFee> Fees { get; }
    public IReadOnlyCollection<OrderDeclineReason> DeclineReasons { get; }
    public IReadOnlyCollection<OutletOrderFormatSettings> OrderFormatSettings { get; }
    public IReadOnlyCollection<OutletSettings> Settings { get; }
}
