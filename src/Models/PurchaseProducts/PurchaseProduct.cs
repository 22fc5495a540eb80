/*
 * Holds a stored snapshot of an ordered product and works out its prices, discounts, outlet
 * settings and ingredient modifications. The constructor keeps each list it is given, and every
 * lookup then scans those lists in order, taking the first match. GetVariantPriceAndMaterialCost
 * tries several sources in turn: a sum over sub-products for composites, then price presets
 * filtered by GetApplicablePrices, then an upsell group's own price, then the base price.
 * BuildModificationSpecs lazily turns modification requests into ProductModification values and
 * uses GetSettingsByOutlet to price removals. The instance serves as its own archive model.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Exceptions;
using Weltetor.Wildcat.Shared.Extensions;
using Weltetor.Wildcat.Shared.Models.Sales.Modifications;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.Shared.ValueObjects.Sales;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Events.DatabaseEvents;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PurchaseProducts
{
    [DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "PurchaseProduct", Version = "1.0")]
    public partial class PurchaseProduct : IVersionableDto, IArchiveModel, IArchivable
    {
        /// <inheritdoc />
        public IArchiveMetadata? ArchiveMetadata { get; set; }

        public Guid Id { get; }
        public OrderedProduct Product { get; }
        public PricePerUnit Price { get; }
        public PricePerUnit MaterialCost { get; }
        public bool IsOpenPrice { get; }
        public bool CombineProducts { get; }
        public Guid? CourseId { get; }
        public IReadOnlyList<UsedTax> Taxes { get; }
        public IReadOnlyList<PurchaseProductPrice> Prices { get; }
        public IReadOnlyList<PurchaseProductUpsellGroup> UpsellGroups { get; }
        public IReadOnlyList<PurchaseProductIngredient> Ingredients { get; }
        public IReadOnlyList<PurchaseProductAddOnGroup> AddOnGroups { get; }
        public IReadOnlyList<PurchaseProductSettings> Settings { get; }
        public IReadOnlyList<PurchaseProductDiscount> Discounts { get; }
        public IReadOnlyList<PurchaseProductSubProduct> SubProducts { get; }

        /// <summary>
        /// Both JSON serializers bind through this constructor. The parameters are assigned without
        /// null checks, and each list reference is stored as passed.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        [Newtonsoft.Json.JsonConstructor]
        public PurchaseProduct(Guid id, OrderedProduct product, PricePerUnit price, PricePerUnit materialCost, bool isOpenPrice, bool combineProducts, Guid? courseId, IReadOnlyList<UsedTax> taxes, IReadOnlyList<PurchaseProductPrice> prices, IReadOnlyList<PurchaseProductUpsellGroup> upsellGroups, IReadOnlyList<PurchaseProductIngredient> ingredients, IReadOnlyList<PurchaseProductAddOnGroup> addOnGroups, IReadOnlyList<PurchaseProductSettings> settings, IReadOnlyList<PurchaseProductDiscount> discounts, IReadOnlyList<PurchaseProductSubProduct> subProducts)
        {
            Id = id;
            Product = product;
            Taxes = taxes;
            Prices = prices;
            Price = price;
            MaterialCost = materialCost;
            IsOpenPrice = isOpenPrice;
            CombineProducts = combineProducts;
            CourseId = courseId;
            UpsellGroups = upsellGroups;
            Ingredients = ingredients;
            AddOnGroups = addOnGroups;
            Settings = settings;
            Discounts = discounts;
            SubProducts = subProducts;
        }

        public DiscountValue GetValueForProductByPrecedence(Guid discountId, Guid outletId)
        {
            // A discount matches only if its id matches and its outlet list contains the outlet.
            // The first such discount wins.
            var usedDiscount = Discounts.FirstOrDefault(i => i.Id == discountId && i.OutletIds.Contains(outletId));
            if (usedDiscount == null)
            {
                return DiscountValue.NotUsed;
            }

            // The value is taken in the order AllValue, then ProductValue, then ProductGroupValue.
            // For example, AllValue null, ProductValue 5 and type Percent give PercentValue(5). If
            // all three are null, the result is NotUsed.
            if ((usedDiscount.AllValue ?? usedDiscount.ProductValue ?? usedDiscount.ProductGroupValue) is decimal discountValue)
            {
                // Any discount type other than Percent or Value throws, even when a value is
                // present.
                return usedDiscount.Type switch
                {
                    DiscountTypes.Percent => new DiscountValue(new PercentValue(discountValue)),
                    DiscountTypes.Value => new DiscountValue(new DecimalPositiveValue(discountValue)),
                    _ => throw new NotSupportedException($"Discount type {usedDiscount.Type} is not supported!"),
                };
            }

            return DiscountValue.NotUsed;
        }

        public PurchaseProductSettings? GetSettingsByOutlet(Guid? outletId)
        {
            // Without an outlet, only settings that have no outlet are considered.
            if (!outletId.HasValue)
            {
                return Settings.FirstOrDefault(i => !i.OutletId.HasValue);
            }

            // Outlet-specific settings take precedence. The outlet-less entry is the fallback, and
            // the result is null when neither exists.
            var result = Settings.FirstOrDefault(i => i.OutletId.HasValue && i.OutletId.Value == outletId.Value);

            result ??= Settings.FirstOrDefault(i => !i.OutletId.HasValue);

            return result;
        }

        public IEnumerable<ProductModification> BuildModificationSpecs(IEnumerable<IProductModificationSpecifier> modifications, Guid? outletId)
        {
            // This returns early only when the count is cheap to get. Otherwise an empty sequence
            // simply yields nothing. The sequence may be enumerated more than once, because the
            // add-on branch queries it again.
            if (modifications.TryGetNonEnumeratedCount(out var count) && count <= 0)
            {
                yield break;
            }

            // Counts removals under a capped dynamic-pricing setting. It is shared across all
            // modifications in this call.
            var productCounter = 0;
            // The outlet lookup falls back to the outlet-less settings and can return null. The
            // remove branch then treats dynamic pricing as off.
            var productSettings = GetSettingsByOutlet(outletId);

            foreach (var modification in modifications)
            {
                var specification = default(ProductModification?);

                var ingredient = Ingredients.FirstOrDefault(i => i.Id == modification.IngredientId);

                // An add produces a specification only when it names an add-on group and that
                // group contains the ingredient. Otherwise the specification stays null and the
                // method throws below.
                if (ProductModificationTypes.IsAdd(modification.Modification))
                {
                    if (modification.AddAddOnGroupId.HasValue)
                    {
                        var addOn = AddOnGroups.FirstOrDefault(i => i.Id == modification.AddAddOnGroupId.Value);

                        var addOnIngredient = addOn?.Ingredients?.FirstOrDefault(i => i.Id == modification.IngredientId);

                        if(addOnIngredient != null)
                        {
                            // Collects every modification in the same add-on group, not just this
                            // one, so free amounts are judged for the whole group.
                            var appliedAddOns = modifications.Where(i => i.AddAddOnGroupId == modification.AddAddOnGroupId.Value);

                            // If the free amounts in the group sum to zero, the ingredient is
                            // charged its own price when HasOwnPrice is true, and its ingredient
                            // price otherwise. If any free amount exists, every add in the group
                            // uses AfterFreePrice. For example, free amounts 1 and 0 sum to 1, so
                            // both adds get AfterFreePrice.
                            var amount = appliedAddOns.Sum(i => i.FreeAmount) == Quantity.Zero
                                            ? addOnIngredient.HasOwnPrice == true
                                                ? addOnIngredient.OwnPrice
                                                : addOnIngredient.IngredientPrice
                                            : addOn.AfterFreePrice;

                            var productIngredient = new ProductIngredient(addOnIngredient.Id, new Name(addOnIngredient.Name));
                            var productAddOnGroup = new ProductAddOnGroup(addOn.Id, new Name(addOn.Name));

                            // The sort position is the group position times 10000 plus the
                            // ingredient position. For example, group 3 and ingredient 7 give
                            // 30007, so a group's ingredients stay together while ingredient
                            // positions stay below 10000.
                            specification = ProductModification.CreateAddIngredientModification(productIngredient, productAddOnGroup, modification.Quantity.CopyOf(),
                                                                                        modification.FreeAmount.CopyOf(), amount.CopyOf(), addOnIngredient.MaterialCost?.CopyOf(),
                                                                                        new SortPosition(addOn.Position.Position * 10000 + addOnIngredient.Position.Position));
                        }
                    }
                }
                else if (ProductModificationTypes.IsRemove(modification.Modification))
                {
                    // Only non-mandatory ingredients can be removed. A missing id or a mandatory
                    // ingredient leaves the specification null, so the request is rejected.
                    var ingredientToRemove = modification.IngredientId == null
                                                ? null
                                                : Ingredients.FirstOrDefault(i => i.Id == modification.IngredientId && !i.IsMandatory);

                    if (ingredientToRemove != null)
                    {
                        // With no cap (null or 0), each removal gets the flipped ingredient price
                        // if dynamic pricing is allowed, and zero otherwise. With a cap of 2, the
                        // first two removals get the flipped price if allowed, and later ones get
                        // zero. In the capped case the counter rises on every removal, even when
                        // dynamic pricing is off.
                        var ingredientPrice = productSettings?.MaximumIngredientsForDynamicAddons is null or 0
                            ? productSettings?.AllowDynamicPricing == true
                                ? ingredientToRemove.Price.FlipAmount()
                                : Money.Zero(ingredientToRemove.Price.CurrencyCode)
                            : ++productCounter <= productSettings.MaximumIngredientsForDynamicAddons && productSettings.AllowDynamicPricing
                                ? ingredientToRemove.Price.FlipAmount()
                                : Money.Zero(ingredientToRemove.Price.CurrencyCode);

                        var productIngredient = new ProductIngredient(ingredientToRemove.Id, new Name(ingredientToRemove.Name));

                        specification = ProductModification.CreateRemoveIngredientModification(productIngredient, ingredientPrice, null,
                                    ingredientToRemove?.Position?.CopyOf() ?? SortPosition.Zero);
                    }
                }
                else if (ProductModificationTypes.IsReplace(modification.Modification))
                {
                    // When only IngredientId is set, no source ingredient is looked up. The
                    // replacement then stays null and the request is rejected.
                    var replaceOtherIngredient = modification.ReplaceIngredientId == null && modification.IngredientId != null;

                    var sourceIngredient = replaceOtherIngredient
                        ? null
                        : Ingredients.FirstOrDefault(i => i.Id == modification.ReplaceIngredientId);

                    // The requested IngredientId must be one of the source ingredient's listed
                    // replacements.
                    var replacement = sourceIngredient?.Replacements?.FirstOrDefault(i => i.Id == modification.IngredientId);

                    if (replacement != null)
                    {
                        var productIngredient = new ProductIngredient(sourceIngredient.Id, new Name(sourceIngredient.Name));
                        var replacementIngredient = new ProductIngredient(replacement.Id, new Name(replacement.Name));

                        specification = ProductModification.CreateReplaceIngredientModification(productIngredient, replacementIngredient,
                                    replacement.Price.CopyOf(), replacement.MaterialCost?.CopyOf(),
                                    replacement?.Position?.CopyOf() ?? SortPosition.Zero);
                    }
                }

                // Unrecognised modification types also end up here. Because this is an iterator,
                // the exception surfaces while enumerating that element, after earlier
                // specifications have already been yielded.
                if (specification == null)
                {
                    throw new BadRequestException($"A modification {modification.Modification} is not valid!");
                }

                yield return specification;
            }
        }

        public (PricePerUnit Price, PricePerUnit MaterialCost, bool IsOwnPrice) GetVariantPriceAndMaterialCost(Guid outletId, string timeZoneId, OrderFormats orderFormat, ClientAppTypes clientAppType, Guid? upsellGroupId, ref Guid? pricePresetId)
        {
            // A composite product that does not use its base price is priced as the sum of its
            // sub-products. IsOwnPrice is false in that case.
            if (Product.ProductType == ProductTypes.Composite && !Product.UseBasePrice)
            {
                var price = PricePerUnit.Zero();
                var materialCost = PricePerUnit.Zero();

                foreach (var subProduct in SubProducts)
                {
                    // A sub-product with no fixed variant uses its main variant. First throws if
                    // none is marked as main.
                    var variantId = subProduct.ProductVariantId ?? subProduct.SubProductVariants.First(v => v.IsMainVariant).Id;

                    var (subPrice, subMaterialCost) = GetSubProductPriceAndMaterialCost(outletId, subProduct.Id, variantId);

                    price += subPrice;
                    materialCost += subMaterialCost;
                }

                return (price, materialCost, false);
            }

            // A preset matches if it has no outlet or the given outlet, and its flags include the
            // requested order format and client app type.
            var matchingPrices = Prices.Where(i => (i.OutletId == null || i.OutletId == outletId) && i.OrderFormat.HasFlag(orderFormat) && i.ClientTypes.HasFlag(clientAppType));

            if (matchingPrices.Any())
            {
                // Presets are checked against the current UTC time in the given time zone. The
                // first applicable preset by position wins.
                var applicablePrice = GetApplicablePrices(matchingPrices, DateTime.UtcNow, timeZoneId)
                                        .FirstOrDefault();

                if (applicablePrice is not null)
                {
                    // pricePresetId is written only when a preset wins. Otherwise the caller's
                    // value is left unchanged.
                    pricePresetId = applicablePrice.Id;
                    return (applicablePrice.Price, MaterialCost, false);
                }
            }

            if (upsellGroupId.HasValue)
            {
                var upsellGroup = UpsellGroups.FirstOrDefault(i => i.Id == upsellGroupId.Value);

                // An upsell group's own price is used only if no preset applied. It is the only
                // path that reports IsOwnPrice as true.
                if (upsellGroup is not null && upsellGroup.HasOwnPrice)
                {
                    return (upsellGroup.Price, MaterialCost, true);
                }
            }

            return (Price, MaterialCost, false);
        }

        public (PricePerUnit Price, PricePerUnit MaterialCost) GetSubProductPriceAndMaterialCost(Guid outletId, Guid subProductId, Guid variantId)
        {
            // A sub-product id that is not in SubProducts throws ArgumentNullException.
            var subProduct = SubProducts.FirstOrDefault(sub => sub.Id == subProductId) ?? throw new ArgumentNullException(nameof(subProductId));
            var variant = subProduct.SubProductVariants.First(v => v.Id == variantId) ?? throw new ArgumentNullException(nameof(variantId));

            // When the product uses its base price, sub-products add nothing. Both values are zero
            // in the variant's currency.
            if (Product.UseBasePrice)
            {
                var currencyCode = variant.Price.UnitPrice.CurrencyCode;

                return (PricePerUnit.Zero(currencyCode), PricePerUnit.Zero(currencyCode));
            }

            // The precedence is: an outlet override with UseOverridePrice, then the
            // sub-product-level override using the variant's override values, then the variant's
            // own price and cost.
            var outletOverride = subProduct.OutletOverrides.FirstOrDefault(outletOverride => outletOverride.OutletId == outletId);

            if (outletOverride != null && outletOverride.UseOverridePrice)
            {
                return (outletOverride.Price, outletOverride.MaterialCost);
            }

            if (subProduct.UseOverridePrice)
            {
                return (variant.OverridePrice, variant.OverrideMaterialCost);
            }

            return (variant.Price, variant.MaterialCost);
        }

        /// <summary>
        /// Every change type is synced.
        /// </summary>
        public bool GetShouldBeSynced(ChangeType changeType) => true;

        /// <summary>
        /// The instance returns itself, so the archive holds the same object rather than a separate
        /// model.
        /// </summary>
        public IArchiveModel CreateArchiveModel() => this;

        private IEnumerable<PurchaseProductPrice> GetApplicablePrices(IEnumerable<PurchaseProductPrice> purchaseProductPrices, DateTime dateTime, string timeZoneId)
        {
            // Presets are yielded in Position order, lazily, so a caller taking the first result
            // stops at the earliest match.
            foreach (var p in purchaseProductPrices.OrderBy(p => p.Position))
            {
                if (p.HasAvailabilityHours)
                {
                    // A preset with availability hours is restricted only when a day of week is
                    // set. It must then match both the day and the time period in the given time
                    // zone.
                    if (p.DayOfWeek.HasValue)
                    {
                        if (p.DayOfWeek.Value.Contains(dateTime, timeZoneId) && p.TimePeriod.Contains(dateTime, timeZoneId))
                        {
                            yield return p;
                        }

                        continue;
                    }
                }

                // Presets without availability hours, or with hours but no day set, always pass.
                yield return p;
            }
        }
    }
}
