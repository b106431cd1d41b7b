/*
 * Defines a common-tier healing item that raises maximum health by a configurable fraction per
 * stack. Init binds the config value and runs the language and item setup. It then subscribes
 * HealthIncrease to R2API's stat recalculation, which reads the bound value and the holder's stack
 * count each time stats are recomputed.
 */
using BepInEx.Configuration;
using RoR2;
using UnityEngine;
using R2API.Utils;
using R2API;

namespace InsiderItems.Items
{
    class BitterRoot : ItemBase<BitterRoot>
    {
        public override string ItemName => "Odd Egg";

        public override string ItemLangTokenName => "BITTERROOT";

        public override string ItemPickupDesc => "Gain extra health.";

        public override string ItemFullDescription => "Gain an extra <style=cIsHealing>8% health</style> <style=cStack>(+8% per stack)</style>.";


        public override string ItemLore => "An egg, grown from a relic long past.";

        public override ItemTier Tier => ItemTier.Tier1;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/egg/egg.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/egg/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing };

        /// <summary>
        /// Bound once in CreateConfig. HealthIncrease reads its current Value on every
        /// recalculation, so it must be bound before Hooks subscribes the handler.
        /// </summary>
        private ConfigEntry<float> boost;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            boost = config.Bind<float>("Item: " + ItemName, "Health Increase", 0.08f, "How much extra health is given?");
        }

        public override void CreateAchievementLang()
        {
            // The last step writes to ItemDef, so ItemDef must already exist when this method
            // runs.
            UnlockableDef = UnlockableAPI.AddUnlockable<Unlockable.mxKillSoul>();
            LanguageAPI.Add("INSIDER_MXKILLSOUL_ACHIEVEMENT_NAME", "Truly Odd");
            LanguageAPI.Add("INSIDER_MXKILLSOUL_ACHIEVEMENT_DESCRIPTION", "Beat the game through the final boss while using Changeling Soul.");
            ItemDef.unlockableDef = UnlockableDef;
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();

        }

        public override void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += HealthIncrease;

        }

        public void HealthIncrease(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
        {
            // Stacking is linear: at the default 0.08, three stacks add 0.24 to healthMultAdd,
            // about +24% maximum health. A body with no stacks adds nothing.
            args.healthMultAdd += boost.Value * BitterRoot.instance.GetCount(body);
        }
    }
}
