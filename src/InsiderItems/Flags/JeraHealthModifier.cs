/*
 * Registers a hidden, tierless item that works as a marker: each stack a body holds adds one point
 * of base curse when its stats are recalculated, cutting into its maximum health. Init builds the
 * language entries and the item, then Hooks subscribes the stat handler to R2API's recalculation
 * event.
 */
using BepInEx.Configuration;
using InsiderItems.Buffs;
using R2API;
using RoR2;
using RoR2.Orbs;
using System;
using R2API.Utils;
using UnityEngine.Networking;
using UnityEngine;
using RoR2.Projectile;

namespace InsiderItems.Flags
{
    class JeraHealthModifier : ItemBase<JeraHealthModifier>
    {
        public override string ItemName => "Curse of the Jera";

        public override string ItemLangTokenName => "FLAG_JERAHEALTHMOD";

        public override string ItemPickupDesc => "You shouldn't see this.";

        public override string ItemFullDescription => "You shouldn't see this.";

        public override string ItemLore => "You shouldn't see this.";

        public override ItemTier Tier => ItemTier.NoTier;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/drumstick/drumstick.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/drumstick/finish2.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };

        public override bool IsHidden => true;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
            // Runs on every stat recalculation for every body, so the stack count is read afresh
            // each time.
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            // Bodies without the item skip the hook; for a body holding 3 stacks, GetCount returns
            // 3 and baseCurseAdd rises by 3 on top of whatever other handlers added.
            if (GetCount(sender) > 0)
            {
                args.baseCurseAdd += GetCount(sender);
            }
        }
    }
}
