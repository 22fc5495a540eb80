/*
 * Unit tests for PurchaseProduct's pricing rules: discount precedence, per-outlet settings lookup,
 * building add, remove and replace modification specs, and the order in which variant and
 * sub-product prices are chosen. Product builds one product with base price 10 and material cost
 * 4. It has a removable ingredient "onion" (price 2) with a replacement "leek", a mandatory "bun",
 * and default outlet-less settings with dynamic pricing on. Each test replaces only the lists it
 * needs, and Spec feeds modification requests in.
 */
using Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Exceptions;
using Weltetor.Wildcat.Shared.Models.Sales.Modifications;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.Shared.ValueObjects.Sales;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.Models;

public class PurchaseProductTests
{
    /// <summary>
    /// A modification request. Modification names the kind by text, Quantity is fixed at 1, and
    /// Free sets the free amount. IngredientId is the ingredient being added or removed, or the
    /// replacement in a Replace.
    /// </summary>
    private record Spec(string Modification, Guid? IngredientId, Guid? AddAddOnGroupId = null, Guid? ReplaceIngredientId = null, decimal Free = 0m)
        : IProductModificationSpecifier
    {
        public string Description => Modification;
        public Quantity Quantity => new(1m);
        public Quantity FreeAmount => new(Free);
        public decimal? OverridePrice => null;
    }

    /// <summary>
    /// The non-composite product type used everywhere a test doesn't need Composite.
    /// </summary>
    private const ProductTypes Single = (ProductTypes)1;
    private static readonly Guid Outlet = Guid.NewGuid(), Ingredient = Guid.NewGuid(), Mandatory = Guid.NewGuid(), Replacement = Guid.NewGuid(), AddOn = Guid.NewGuid(), AddOnIngredient = Guid.NewGuid();

    /// <summary>
    /// Money in the default currency, so amounts compare by value alone.
    /// </summary>
    private static Money M(decimal amount) => new(amount, default);

    private static PricePerUnit P(decimal amount) => new(M(amount));

    /// <summary>
    /// Onion has sort position 1, and its replacement leek has price 1.5, material cost 0.7 and
    /// sort position 3. Bun is mandatory with no replacements.
    /// </summary>
    private static PurchaseProduct Product(
        OrderedProduct? product = null,
        IReadOnlyList<PurchaseProductPrice>? prices = null,
        IReadOnlyList<PurchaseProductUpsellGroup>? upsellGroups = null,
        IReadOnlyList<PurchaseProductAddOnGroup>? addOnGroups = null,
        IReadOnlyList<PurchaseProductSettings>? settings = null,
        IReadOnlyList<PurchaseProductDiscount>? discounts = null,
        IReadOnlyList<PurchaseProductSubProduct>? subProducts = null)
        => new(Guid.NewGuid(), product ?? new OrderedProduct(Single, false), P(10m), P(4m), false, false, null, [],
            prices ?? [], upsellGroups ?? [],
            [new(Ingredient, "onion", false, M(2m), new SortPosition(1), [new(Replacement, "leek", M(1.5m), M(0.7m), new SortPosition(3))]),
             new(Mandatory, "bun", true, M(1m), new SortPosition(2), [])],
            addOnGroups ?? [], settings ?? [new(null, false, false, true, null)], discounts ?? [], subProducts ?? []);

    /// <summary>
    /// Precedence is all, then product, then group. Row 1 gets 5 from "all". Row 2 gets the product
    /// value 7, row 3 the group value 9, and row 4 NotUsed. Row 5 is NotUsed despite having values,
    /// because the discount doesn't list the outlet.
    /// </summary>
    [Theory]
    [InlineData(5.0, 7.0, 9.0, DiscountTypes.Percent, true, 5.0)]
    [InlineData(null, 7.0, 9.0, DiscountTypes.Value, true, 7.0)]
    [InlineData(null, null, 9.0, DiscountTypes.Percent, true, 9.0)]
    [InlineData(null, null, null, DiscountTypes.Percent, true, null)]
    [InlineData(5.0, 7.0, 9.0, DiscountTypes.Percent, false, null)]
    public void GetValueForProductByPrecedence_AllThenProductThenGroup(double? all, double? product, double? group, DiscountTypes type, bool atOutlet, double? expected)
    {
        var id = Guid.NewGuid();
        // The discount's last list holds the outlets where it applies; a random id there keeps
        // Outlet out.
        var purchase = Product(discounts: [new(id, type, (decimal?)all, (decimal?)product, (decimal?)group, [atOutlet ? Outlet : Guid.NewGuid()])]);

        var value = purchase.GetValueForProductByPrecedence(id, Outlet);

        // The discount type decides the expected wrapper: a percent value for Percent and a
        // positive decimal for Value.
        var want = expected is not { } e ? DiscountValue.NotUsed
            : type == DiscountTypes.Percent ? new DiscountValue(new PercentValue((decimal)e)) : new DiscountValue(new DecimalPositiveValue((decimal)e));
        Assert.Equal(want, value);
    }

    [Fact]
    public void GetValueForProductByPrecedence_UnknownDiscountType_Throws()
    {
        var id = Guid.NewGuid();

        // A discount type outside the known values must raise NotSupportedException rather than
        // fall through to a default.
        Assert.Throws<NotSupportedException>(() => Product(discounts: [new(id, (DiscountTypes)99, 1m, null, null, [Outlet])]).GetValueForProductByPrecedence(id, Outlet));
    }

    [Fact]
    public void GetSettingsByOutlet_FallsBackToOutletlessSettings()
    {
        // own is listed first and tied to Outlet; fallback has no outlet.
        PurchaseProductSettings fallback = new(null, false, false, false, null), own = new(Outlet, true, false, false, null);
        var purchase = Product(settings: [own, fallback]);

        Assert.Same(own, purchase.GetSettingsByOutlet(Outlet));
        // An unknown outlet and a null outlet both get the outlet-less entry; with no such entry
        // the lookup returns null.
        Assert.Same(fallback, purchase.GetSettingsByOutlet(Guid.NewGuid()));
        Assert.Same(fallback, purchase.GetSettingsByOutlet(null));
        Assert.Null(Product(settings: [own]).GetSettingsByOutlet(Guid.NewGuid()));
    }

    /// <summary>
    /// Rows: own price with nothing free gives the ingredient's 2, and without an own price it
    /// gives 1. With a free amount of 1 it gives the 3 set on the add-on group, whatever the
    /// own-price flag says.
    /// </summary>
    [Theory]
    [InlineData(true, 0, 2.0)]
    [InlineData(false, 0, 1.0)]
    [InlineData(true, 1, 3.0)]
    public void BuildModificationSpecs_Add_PricesByFreeAmountThenOwnPrice(bool hasOwnPrice, int free, double expected)
    {
        var purchase = Product(addOnGroups: [new(AddOn, "extras", new SortPosition(2), 0m, 5m, true, M(3m), "Extras", null,
            [new(AddOnIngredient, "cheese", new SortPosition(5), M(2m), M(1m), M(0.5m), hasOwnPrice)])]);

        // One request yields exactly one spec.
        var spec = Assert.Single(purchase.BuildModificationSpecs([new Spec("Add", AddOnIngredient, AddOn, Free: free)], Outlet));

        Assert.Equal(ProductModificationTypes.Add, spec.Type);
        Assert.Equal((AddOnIngredient, AddOn), (spec.Ingredient.Id, spec.AddOnGroup!.Id));
        Assert.Equal(M((decimal)expected), spec.Price);
        Assert.Equal(M(0.5m), spec.MaterialCost);
        // The expected position 20005 combines the group's position 2 with the ingredient's
        // position 5.
        Assert.Equal(new SortPosition(20005), spec.Position);
    }

    /// <summary>
    /// Two removals of onion (price 2) each credit -2 under dynamic pricing. A limit of null or 0
    /// means no cap, and a limit of 1 credits only the first removal. With dynamic pricing off,
    /// both removals credit 0.
    /// </summary>
    [Theory]
    [InlineData(true, null, "-2,-2")]
    [InlineData(true, 0, "-2,-2")]
    [InlineData(false, null, "0,0")]
    [InlineData(true, 1, "-2,0")]
    public void BuildModificationSpecs_Remove_CreditsUpToTheDynamicLimit(bool dynamicPricing, int? limit, string expected)
    {
        var purchase = Product(settings: [new(null, false, false, dynamicPricing, limit)]);

        var specs = purchase.BuildModificationSpecs([new Spec("Remove", Ingredient), new Spec("Remove", Ingredient)], Outlet).ToList();

        // Every removal spec points at onion and takes onion's sort position 1.
        Assert.All(specs, s => Assert.Equal((ProductModificationTypes.Remove, Ingredient, new SortPosition(1)), (s.Type, s.Ingredient.Id, s.Position)));
        Assert.Equal(expected, string.Join(",", specs.Select(s => s.Price.Amount.ToString("0"))));
    }

    [Fact]
    public void BuildModificationSpecs_Remove_WithoutSettingsForTheOutlet_CreditsNothing()
    {
        // The only settings belong to another outlet and there is no outlet-less entry, so no
        // settings apply and nothing is credited.
        var purchase = Product(settings: [new(Guid.NewGuid(), false, false, true, null)]);

        var spec = Assert.Single(purchase.BuildModificationSpecs([new Spec("Remove", Ingredient)], Outlet));

        Assert.Equal((ProductModificationTypes.Remove, M(0m)), (spec.Type, spec.Price));
    }

    [Fact]
    public void BuildModificationSpecs_Replace_UsesTheReplacementsPrice()
    {
        // The spec names leek as the ingredient and onion as ReplaceIngredientId. The result swaps
        // them: onion is replaced by leek.
        var spec = Assert.Single(Product().BuildModificationSpecs([new Spec("Replace", Replacement, ReplaceIngredientId: Ingredient)], null));

        Assert.Equal((ProductModificationTypes.Replace, Ingredient, Replacement), (spec.Type, spec.Ingredient.Id, spec.ReplacementIngredient!.Id));
        // Price, material cost and position all come from the replacement entry, not from onion.
        Assert.Equal((M(1.5m), M(0.7m), new SortPosition(3)), (spec.Price, spec.MaterialCost, spec.Position));
    }

    /// <summary>
    /// Rows: adding an ingredient with no add-on group, removing the mandatory bun, a Replace
    /// without a source, replacing bun (which lists no replacements), and an unknown kind.
    /// </summary>
    [Theory]
    [InlineData("Add", false, false)]
    [InlineData("Remove", true, false)]
    [InlineData("Replace", false, false)]
    [InlineData("Replace", false, true)]
    [InlineData("Rename", false, false)]
    public void BuildModificationSpecs_InvalidModification_Throws(string type, bool mandatory, bool withSource)
    {
        var spec = new Spec(type, mandatory ? Mandatory : Replacement, ReplaceIngredientId: withSource ? Mandatory : null);

        // ToList makes the sequence run, so the exception is caught even if it is raised only
        // during enumeration.
        Assert.Throws<BadRequestException>(() => Product().BuildModificationSpecs([spec], null).ToList());
    }

    /// <summary>
    /// The composite row expects 9 and 3. The first sub-product uses its explicit variant (price
    /// 2), the others their main variants (3 and 4), and each adds material cost 1. Composite
    /// pricing wins over both the preset and the upsell.
    /// </summary>
    [Theory]
    [InlineData("composite", 9.0, 3.0, false, false)]
    [InlineData("preset", 8.0, 4.0, false, true)]
    [InlineData("presetOutOfHours", 6.0, 4.0, true, false)]
    [InlineData("presetOtherOutlet", 6.0, 4.0, true, false)]
    [InlineData("presetOtherFormat", 6.0, 4.0, true, false)]
    [InlineData("upsellWithoutOwnPrice", 10.0, 4.0, false, false)]
    public void GetVariantPriceAndMaterialCost_Precedence(string scenario, double price, double materialCost, bool isOwnPrice, bool presetUsed)
    {
        var presetId = Guid.NewGuid();
        // A period covering the whole day, so time of day never rules a preset out.
        var always = new TTimePeriod(TimeOnly.MinValue, TimeOnly.MaxValue);
        // Only the default arm is expected to be used (price 8 with the product's material cost 4,
        // recorded in chosen). The three other presets each differ from it as their scenario names
        // say and are passed over, so the upsell's 6 applies.
        var preset = scenario switch
        {
            "presetOutOfHours" => new PurchaseProductPrice(presetId, (OrderFormats)3, (ClientAppTypes)1, true, (DayOfWeekTypes)0, always, P(8m), new SortPosition(1), null),
            "presetOtherOutlet" or "upsellWithoutOwnPrice" => new PurchaseProductPrice(presetId, (OrderFormats)3, (ClientAppTypes)1, false, null, always, P(8m), new SortPosition(1), Guid.NewGuid()),
            "presetOtherFormat" => new PurchaseProductPrice(presetId, (OrderFormats)2, (ClientAppTypes)1, false, null, always, P(8m), new SortPosition(1), null),
            _ => new PurchaseProductPrice(presetId, (OrderFormats)3, (ClientAppTypes)1, true, (DayOfWeekTypes)127, always, P(8m), new SortPosition(1), Outlet),
        };
        var upsell = Guid.NewGuid();
        // Every variant carries material cost 1, so a composite's material cost equals its
        // sub-product count.
        PurchaseProductSubProductVariant Variant(Guid id, bool main, decimal amount) => new(id, main, new OrderedProduct(Single, false), P(amount), P(1m), P(0m), P(0m));
        var explicitVariant = Guid.NewGuid();
        var purchase = Product(
            product: new OrderedProduct(scenario == "composite" ? ProductTypes.Composite : Single, false),
            prices: [preset],
            upsellGroups: [new(upsell, P(6m), new SortPosition(1), scenario != "upsellWithoutOwnPrice")],
            subProducts:
            [
                new(Guid.NewGuid(), Guid.NewGuid(), explicitVariant, false, false, new SortPosition(1), new Quantity(1m), [], [Variant(Guid.NewGuid(), true, 100m), Variant(explicitVariant, false, 2m)], []),
                new(Guid.NewGuid(), Guid.NewGuid(), null, false, false, new SortPosition(2), new Quantity(1m), [], [Variant(Guid.NewGuid(), false, 100m), Variant(Guid.NewGuid(), true, 3m)], []),
                new(Guid.NewGuid(), Guid.NewGuid(), null, false, false, new SortPosition(3), new Quantity(1m), [], [Variant(Guid.NewGuid(), true, 4m)], []),
            ]);
        // Receives the id of the preset price used; it stays null when no preset decides the
        // price.
        Guid? chosen = null;

        var result = purchase.GetVariantPriceAndMaterialCost(Outlet, "UTC", (OrderFormats)1, (ClientAppTypes)1, upsell, ref chosen);

        Assert.Equal((P((decimal)price), P((decimal)materialCost), isOwnPrice), result);
        Assert.Equal(presetUsed ? presetId : null, chosen);
    }

    /// <summary>
    /// Rows: a product using the base price gives 0 and 0. Otherwise the outlet's own entry gives 5
    /// and 2. Otherwise the sub-product override gives the variant's 7 and 3, and with no override
    /// the variant's 9 and 4. Another outlet's entry with its override on is always ignored.
    /// </summary>
    [Theory]
    [InlineData(true, true, true, 0.0, 0.0)]
    [InlineData(false, true, true, 5.0, 2.0)]
    [InlineData(false, false, true, 7.0, 3.0)]
    [InlineData(false, false, false, 9.0, 4.0)]
    public void GetSubProductPriceAndMaterialCost_Precedence(bool useBasePrice, bool outletOverride, bool subOverride, double price, double materialCost)
    {
        var (subId, variantId) = (Guid.NewGuid(), Guid.NewGuid());
        var purchase = Product(
            product: new OrderedProduct(Single, useBasePrice),
            subProducts: [new(subId, Guid.NewGuid(), variantId, subOverride, false, new SortPosition(1), new Quantity(1m), [],
                [new(variantId, true, new OrderedProduct(Single, false), P(9m), P(4m), P(7m), P(3m))],
                [new(Outlet, P(5m), P(2m), outletOverride), new(Guid.NewGuid(), P(1m), P(1m), true)])]);

        Assert.Equal((P((decimal)price), P((decimal)materialCost)), purchase.GetSubProductPriceAndMaterialCost(Outlet, subId, variantId));
        // An unknown sub-product id throws ArgumentNullException naming subProductId, while an
        // unknown variant id throws InvalidOperationException.
        Assert.Equal("subProductId", Assert.Throws<ArgumentNullException>(() => purchase.GetSubProductPriceAndMaterialCost(Outlet, Guid.NewGuid(), variantId)).ParamName);
        Assert.Throws<InvalidOperationException>(() => purchase.GetSubProductPriceAndMaterialCost(Outlet, subId, Guid.NewGuid()));
    }
}
