/*
 * Defines a Tier1 item that raises maximum health by a percentage and adds flat shield scaled from
 * health, per stack. Init binds the two fractions, runs the base language and item setup, then
 * subscribes HealthIncrease to R2API's stat hook, which is consulted whenever a body's stats are
 * recalculated.
 */
using BepInEx.Configuration;
using R2API;
using R2API.Utils;
using RoR2;
using UnityEngine;

namespace InsiderItems.Items
{
    class AppleJuice : ItemBase<AppleJuice>
    {
        public override string ItemName => "Apple Juice";

        public override string ItemLangTokenName => "JUICECUP";

        public override string ItemPickupDesc => "Gain health and shield.";

        public override string ItemFullDescription => "Gain <style=cIsHealing>+4% health</style> <style=cStack>(+4% per stack)</style> and " +
            "<style=cIsUtility>+4% shield</style> <style=cStack>(+4% per stack)</style>.";
        public override string ItemLore => "Does my child want his apple juice? Yes he does!\n\r\n\r" +
                                            "Yes he does...";
        public override ItemTier Tier => ItemTier.Tier1;

        public override GameObject ItemModel => Assets.resources2.LoadAsset<GameObject>("Assets/Import/cup/cup.prefab");

        public override Sprite ItemIcon => Assets.resources2.LoadAsset<Sprite>("Assets/Import/cup/finish2.png");
        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing, ItemTag.Utility };

        private ConfigEntry<float> boost;
        private ConfigEntry<float> shieldBoost;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            // Both values are fractions, not percents: 0.04 means 4% per stack.
            boost = config.Bind<float>("Item: " + ItemName, "Health Gain", 0.04f, "How much health should be given?");
            shieldBoost = config.Bind<float>("Item: " + ItemName, "Shield Gain", 0.04f, "How much shield should be given?");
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
            int amt = AppleJuice.instance.GetCount(body);
            if (amt > 0)
            {
                // healthMultAdd adds to the health multiplier, so two stacks at 0.04 give +8%
                // maximum health.
                args.healthMultAdd += boost.Value * amt;
                // Shield is added as a flat base amount computed from the body's maxHealth at hook
                // time; for example, maxHealth 200 with two stacks gives 0.04*2*200 = 16 shield.
                args.baseShieldAdd += shieldBoost.Value * amt * body.maxHealth;
            }
        }
    }
}
