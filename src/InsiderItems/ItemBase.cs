/*
 * Base for items: a subclass supplies texts, tier, tags, model and icon, and calls CreateLang and
 * CreateItem to register INSIDER_ITEM_<token> texts and an ItemDef pointing to those keys. Unless
 * NaturalShader is set, CreateItem switches the pickup model's renderers to the game's standard
 * deferred shader. For void items it also hooks ContagiousItemManager.Init to pair this def with
 * the one it replaces. GetCount reads how many of the item a body holds.
 */
using BepInEx.Configuration;
using R2API;
using RoR2;
using System.Linq;
using UnityEngine;

namespace InsiderItems
{
    public abstract class ItemBase<T> : ItemBase where T : ItemBase<T>
    {
        public static T instance { get; private set; }

        public ItemBase()
        {
            instance = this as T;
        }
    }

    public abstract class ItemBase
    {
        public abstract string ItemName { get; }
        public abstract string ItemLangTokenName { get; }
        public abstract string ItemPickupDesc { get; }
        public abstract string ItemFullDescription { get; }
        public abstract string ItemLore { get; }

        public abstract ItemTier Tier { get; }
        /// <summary>
        /// Each read returns a new empty array; CreateItem stores whatever this returns as the
        /// def's tags.
        /// </summary>
        public virtual ItemTag[] ItemTags => new ItemTag[] { };

        public abstract GameObject ItemModel { get; }
        public abstract Sprite ItemIcon { get; }

        public virtual bool IsHidden => false;
        public virtual bool IsVoid => false;
        /// <summary>
        /// Read inside the ContagiousItemManager.Init hook rather than during CreateItem, so it may
        /// name a def that is created later; it becomes itemDef1 of the pair, with this item as
        /// itemDef2.
        /// </summary>
        public virtual ItemDef VoidReplacementDef => null;
        public virtual bool NaturalShader => false;

        public ItemDef ItemDef;
        public UnlockableDef UnlockableDef;

        public abstract void Init(ConfigFile config);

        public abstract void CreateConfig(ConfigFile config);

        protected void CreateLang()
        {
            LanguageAPI.Add("INSIDER_ITEM_" + ItemLangTokenName + "_NAME", ItemName);
            LanguageAPI.Add("INSIDER_ITEM_" + ItemLangTokenName + "_PICKUP", ItemPickupDesc);
            LanguageAPI.Add("INSIDER_ITEM_" + ItemLangTokenName + "_DESCRIPTION", ItemFullDescription);
            LanguageAPI.Add("INSIDER_ITEM_" + ItemLangTokenName + "_LORE", ItemLore);
        }

        public virtual void CreateAchievementLang()
        {
        }

        public abstract ItemDisplayRuleDict CreateItemDisplayRules();

        protected void CreateItem()
        {
            ItemDef = ScriptableObject.CreateInstance<ItemDef>();
            ItemDef.name = "INSIDER_ITEM_" + ItemLangTokenName;
            ItemDef.nameToken = "INSIDER_ITEM_" + ItemLangTokenName + "_NAME";
            ItemDef.pickupToken = "INSIDER_ITEM_" + ItemLangTokenName + "_PICKUP";
            ItemDef.descriptionToken = "INSIDER_ITEM_" + ItemLangTokenName + "_DESCRIPTION";
            ItemDef.loreToken = "INSIDER_ITEM_" + ItemLangTokenName + "_LORE";
            ItemDef.pickupModelPrefab = ItemModel;
            ItemDef.pickupIconSprite = ItemIcon;
            ItemDef.hidden = IsHidden;
            ItemDef.deprecatedTier = Tier;
            ItemDef.tags = ItemTags;
            // Empty unless a subclass overrides it; called after the tokens are set and before the
            // item is added.
            CreateAchievementLang();

            // ItemModel must not be null here, since its renderers are walked.
            if (!NaturalShader)
            {
                foreach (Renderer renderer in ItemDef.pickupModelPrefab.GetComponentsInChildren<Renderer>())
                {
                    // In Unity, reading renderer.material gives that renderer its own material
                    // instance, so the shared prefab material is left as it is.
                    renderer.material.shader = Shader.Find("Hopoo Games/Deferred/Standard");
                }
            }

            ItemAPI.Add(new CustomItem(ItemDef, CreateItemDisplayRules()));

            if (IsVoid)
            {
                // Each void item adds its own handler, and the pair is appended before orig runs,
                // so the game's Init already sees it.
                On.RoR2.Items.ContagiousItemManager.Init += (orig) =>
                {
                    var contagious = DLC1Content.ItemRelationshipTypes.ContagiousItem;
                    ItemCatalog.itemRelationships[contagious] = ItemCatalog.itemRelationships[contagious]
                        .Concat(new[] { new ItemDef.Pair { itemDef1 = VoidReplacementDef, itemDef2 = ItemDef } }).ToArray();
                    orig();
                };
            }
        }

        public abstract void Hooks();

        public int GetCount(CharacterBody body)
        {
            // A destroyed or missing body, or a body without an inventory, counts as holding none.
            if (!body || !body.inventory)
            {
                return 0;
            }
            return body.inventory.GetItemCount(ItemDef);
        }
    }
}
