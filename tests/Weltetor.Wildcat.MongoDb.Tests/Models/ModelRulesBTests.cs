/*
 * Unit tests for two model rules. The first is the Integration wrapper, which copies a concrete
 * integration's common fields, holds its settings as a JSON tree, and converts back only to its
 * own kind. The second is Tax, which reads account ids from its per-outlet tax settings. The
 * integration tests run once per integration type, building the wrapper through Wrap and
 * converting it back through the Converters table.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Weltetor.Wildcat.MongoDb.Models.Integrations;
using Weltetor.Wildcat.MongoDb.Models.Taxes;
using Weltetor.Wildcat.Shared.Enums;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.Models;

public class ModelRulesBTests
{
    /// <summary>
    /// Static values shared by every test in the class, so each wrapper and tax built here belongs
    /// to the same tenant and outlet.
    /// </summary>
    private static readonly Guid TenantId = Guid.NewGuid(), OutletId = Guid.NewGuid();
    /// <summary>
    /// A fixed UTC instant keeps the dates written into the settings JSON the same from run to run.
    /// </summary>
    private static readonly DateTime Now = new(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Each entry applies the explicit conversion from Integration to one concrete kind. The
    /// refusal test expects these conversions to check the wrapper's Type rather than succeed.
    /// </summary>
    private static readonly Dictionary<IntegrationTypes, Func<Integration, object>> Converters = new()
    {
        [IntegrationTypes.Omniboost] = w => (OmniboostIntegration)w,
        [IntegrationTypes.PublicApi] = w => (PublicApiIntegration)w,
        [IntegrationTypes.Retain24] = w => (Retain24Integration)w,
        [IntegrationTypes.MpsGiftCard] = w => (MpsGiftCardIntegration)w,
    };

    /// <summary>
    /// The discard arm builds an MpsGiftCard integration, so any type without its own arm falls
    /// back to that kind.
    /// </summary>
    private static Integration Wrap(IntegrationTypes type, Guid id) => type switch
    {
        IntegrationTypes.Omniboost => new Integration(new OmniboostIntegration(id, TenantId, OutletId, true, 2, default, "key", [], Now, Now, true)),
        IntegrationTypes.PublicApi => new Integration(new PublicApiIntegration(id, TenantId, OutletId, true, 1, default, [], new Integrator("Acme", null), true,
            "secret", new EmailOverrideSettings(true, false, true), new SmsOverrideSettings(true), "api-user", Now, Now, false)),
        IntegrationTypes.Retain24 => new Integration(new Retain24Integration(id, TenantId, OutletId, true)),
        _ => new Integration(new MpsGiftCardIntegration(id, TenantId, OutletId, true)),
    };

    [Theory]
    [InlineData(IntegrationTypes.Omniboost)]
    [InlineData(IntegrationTypes.PublicApi)]
    [InlineData(IntegrationTypes.Retain24)]
    [InlineData(IntegrationTypes.MpsGiftCard)]
    public void Integration_wraps_an_integration_and_converts_back(IntegrationTypes type)
    {
        var id = Guid.NewGuid();
        var wrapper = Wrap(type, id);

        // The wrapper must copy the inner integration's Type, Id, TenantId, OutletId and IsActive
        // unchanged.
        Assert.Equal((type, id, TenantId, (Guid?)OutletId, true), (wrapper.Type, wrapper.Id, wrapper.TenantId, wrapper.OutletId, wrapper.IsActive));
        var converted = Converters[type](wrapper);
        // Serializing with the runtime type includes every property of the concrete kind. The JSON
        // tree must equal the wrapper's Settings, so a full round trip loses nothing.
        Assert.True(JsonNode.DeepEquals(wrapper.Settings, JsonSerializer.SerializeToNode(converted, converted.GetType())));
    }

    [Theory]
    [InlineData(IntegrationTypes.Omniboost)]
    [InlineData(IntegrationTypes.PublicApi)]
    [InlineData(IntegrationTypes.Retain24)]
    [InlineData(IntegrationTypes.MpsGiftCard)]
    public void Integration_refuses_conversion_to_another_kind(IntegrationTypes type)
    {
        var wrapper = Wrap(type, Guid.NewGuid());

        // Tries every converter except the matching one, so each type is checked against the other
        // three.
        foreach (var (target, convert) in Converters.Where(c => c.Key != type))
        {
            var error = Assert.Throws<InvalidCastException>(() => convert(wrapper));
            Assert.Equal($"Cannot cast {type} to {target}Integration", error.Message);
        }

        // A wrapper built directly with null settings has the right Type but nothing to convert,
        // so even the matching converter must throw.
        var empty = new Integration(Guid.NewGuid(), TenantId, null, true, type, null!);
        Assert.Equal($"Failed to deserialize {type}Integration", Assert.Throws<InvalidOperationException>(() => Converters[type](empty)).Message);
    }

    /// <summary>
    /// Only the outlet id and account id vary; the remaining settings are left null.
    /// </summary>
    private static OutletTaxSettings Setting(Guid outletId, Guid? accountId) => new(Guid.NewGuid(), outletId, accountId, null, null, null, null, null, null);

    private static Tax NewTax(IReadOnlyCollection<OutletTaxSettings> settings) => new(Guid.NewGuid(), Now, Now, TenantId, default!, true, null, settings);

    [Fact]
    public void Tax_account_ids_come_from_outlet_settings()
    {
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid(), other = Guid.NewGuid();
        // OutletId gets accounts a then b. The other outlet gets null, then c, then a, so a is
        // shared across outlets and a null account sits first.
        var tax = NewTax([Setting(OutletId, a), Setting(OutletId, b), Setting(other, null), Setting(other, c), Setting(other, a)]);

        // GetAccountId takes the outlet's first setting: a for OutletId. For the other outlet the
        // first account is null, so null is returned even though c and a follow.
        Assert.Equal(a, tax.GetAccountId(OutletId));
        Assert.Null(tax.GetAccountId(other));
        Assert.Null(tax.GetAccountId(Guid.NewGuid()));
        // Across all outlets the null is dropped and the repeated a counts once, leaving {a, b,
        // c}.
        Assert.Equal(new HashSet<Guid> { a, b, c }, tax.GetAccountIds());
        Assert.Equal(new HashSet<Guid> { a, b }, tax.GetAccountIds(OutletId));
        Assert.Equal(new HashSet<Guid> { c, a }, tax.GetAccountIds(other));
    }

    [Fact]
    public void Tax_without_outlet_settings_has_no_account_ids()
    {
        // Null settings behave like an empty list: no account for any outlet and empty id sets.
        var tax = NewTax(null!);

        Assert.Null(tax.GetAccountId(OutletId));
        Assert.Empty(tax.GetAccountIds());
        Assert.Empty(tax.GetAccountIds(OutletId));
    }
}
