/*
 * Checks the account-id helpers of ProductGroup and WayOfPayment, which read account ids from
 * per-outlet settings. Fixed outlet and account ids are shared as static fields. The builders fill
 * every other constructor argument with fresh ids, nulls or defaults. GetAccountId takes the first
 * entry for an outlet. GetAccountIds gathers every distinct non-null id, across all entries or for
 * one outlet, and for payments the sub ways' settings count too. Null settings collections give no
 * accounts instead of throwing.
 */
using Weltetor.Wildcat.MongoDb.Models.ProductGroups;
using Weltetor.Wildcat.MongoDb.Models.WayOfPayments;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.Models;

public class AccountIdHelperTests
{
    /// <summary>
    /// These are static readonly, so they are created once and shared by every test in the class.
    /// </summary>
    private static readonly Guid O1 = Guid.NewGuid(), O2 = Guid.NewGuid(), A1 = Guid.NewGuid(), A2 = Guid.NewGuid(), A3 = Guid.NewGuid(), A4 = Guid.NewGuid();

    private static ProductGroup Group(IReadOnlyCollection<ProductGroupOutletSettings>? settings)
        => new(Guid.NewGuid(), default, default, Guid.NewGuid(), "group", null, default, false, [], [], settings!, []);

    private static ProductGroupOutletSettings GroupSettings(Guid outletId, Guid? accountId)
        => new(Guid.NewGuid(), outletId, accountId, null, null, null, null, null, null);

    private static WayOfPaymentOutletSettings PaymentSettings(Guid outletId, Guid? account, Guid? fee, Guid? payout)
        => new(Guid.NewGuid(), outletId, account, null, fee, payout, null, null, null, null, null, true);

    private static WayOfPayment Payment(IReadOnlyCollection<WayOfPaymentOutletSettings>? settings, IReadOnlyCollection<SubWayOfPayment>? subs)
        => new(Guid.NewGuid(), Guid.NewGuid(), default, default, null, "card", "Card", default, false, false, settings!, subs!);

    [Fact]
    public void ProductGroup_GetAccountId_TakesFirstMatchOfTheOutlet()
    {
        // O1 has two entries; A1 comes first and wins. O2's only entry has no account.
        var group = Group([GroupSettings(O1, A1), GroupSettings(O1, A2), GroupSettings(O2, null)]);

        Assert.Equal(A1, group.GetAccountId(O1));
        Assert.Null(group.GetAccountId(O2));
        Assert.Null(group.GetAccountId(Guid.NewGuid()));
    }

    [Fact]
    public void ProductGroup_GetAccountIds_CollectsDistinctAccounts_AllOrByOutlet()
    {
        // A1 appears for both outlets but is counted once. O2's null account is skipped.
        var group = Group([GroupSettings(O1, A1), GroupSettings(O1, A2), GroupSettings(O2, A1), GroupSettings(O2, null)]);

        Assert.Equal(new HashSet<Guid> { A1, A2 }, group.GetAccountIds());
        Assert.Equal(new HashSet<Guid> { A1, A2 }, group.GetAccountIds(O1));
        Assert.Equal(new HashSet<Guid> { A1 }, group.GetAccountIds(O2));
        Assert.Empty(group.GetAccountIds(Guid.NewGuid()));
    }

    [Fact]
    public void WayOfPayment_GetAccountIds_JoinsOwnAndSubSettings_AllOrByOutlet()
    {
        // The payment's own settings give A1 and A2 for O1 and A3 for O2. The sub's O1 entry adds
        // A4 and repeats A1. The sub with null settings adds nothing.
        var payment = Payment(
            [PaymentSettings(O1, A1, A2, null), PaymentSettings(O2, null, null, A3)],
            [new SubWayOfPayment(Guid.NewGuid(), "sub", [new SubWayOfPaymentOutletSettings(Guid.NewGuid(), O1, A4, null, null, A1, null, null, null, null, null)]),
             new SubWayOfPayment(Guid.NewGuid(), "empty", null!)]);

        Assert.Equal(new HashSet<Guid> { A1, A2, A3, A4 }, payment.GetAccountIds());
        // O1 collects the payment's own A1 and A2 plus the sub's A4. The repeated A1 counts once.
        Assert.Equal(new HashSet<Guid> { A1, A2, A4 }, payment.GetAccountIds(O1));
        Assert.Equal(new HashSet<Guid> { A3 }, payment.GetAccountIds(O2));
    }

    [Fact]
    public void NullSettings_GiveNoAccounts()
    {
        var group = Group(null);
        var payment = Payment(null, null);

        Assert.Null(group.GetAccountId(O1));
        Assert.Empty(group.GetAccountIds());
        Assert.Empty(group.GetAccountIds(O1));
        Assert.Empty(payment.GetAccountIds());
        Assert.Empty(payment.GetAccountIds(O1));
    }
}
