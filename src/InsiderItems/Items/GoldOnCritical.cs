/*
 * Defines a tier-2 item that pays gold on critical hits. Hooks wraps HealthComponent.TakeDamage.
 * After the original damage step, the server checks that the attacker has a CharacterBody, the hit
 * was a crit and the attacker holds the item, then sends a GoldOrb from the hit position to the
 * attacker. The payout scales with stack count, the configured amount, the run's difficulty
 * coefficient and the hit's proc coefficient.
 */
using BepInEx.Configuration;
using R2API;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Items
{
    class GoldOnCritical : ItemBase<GoldOnCritical>
    {
        /// <summary>
        /// Base gold per critical per stack, before scaling. It is bound in CreateConfig, which
        /// Init runs first so ItemFullDescription can read it.
        /// </summary>
        private ConfigEntry<int> amount;

        public override string ItemName => "Electromagnetic Vault";

        public override string ItemLangTokenName => "GOLDONCRITICAL";

        public override string ItemPickupDesc => "Gain gold on critical hits.";

        public override string ItemFullDescription => "Dealing a critical hit gives " + amount.Value + " <style=cStack>(+" + amount.Value + " per stack)</style> gold. <style=cIsUtility>Scales over time</style>.";

        public override string ItemLore => "\"Yup, this is where I've kept everything all this time! It's an unbreakable vault, that needs my spoken passcode to get into! Shame you'll never get it!\"\n\r\n\r\"So, what will you do when you die? Just keep this locked away forever?\"\n\r\n\r\"Yup!\"";

        public override ItemTier Tier => ItemTier.Tier2;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/vault/vault.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/vault/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            amount = config.Bind<int>("Item: " + ItemName, "Gold Given", 2, "How much gold is given per critical, ignoring time?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();
        }

        public override void Hooks()
        {
            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
        }

        private void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            // The original runs first, so gold is granted after the damage step on every
            // qualifying crit, whatever damage actually landed.
            orig(self, damageInfo);

            if (NetworkServer.active)
            {
                // The order of the checks matters: the null and component checks run before
                // GetCount reads the attacker's body.
                if (damageInfo.attacker != null && damageInfo.attacker.GetComponent<CharacterBody>() != null && damageInfo.crit && GetCount(damageInfo.attacker.GetComponent<CharacterBody>()) > 0)
                {
                    CharacterBody body = damageInfo.attacker.GetComponent<CharacterBody>();
                    // Example: 2 copies, amount 2, difficulty 1.5 and proc 1 give 2*2*1.5*1 = 6
                    // gold. The uint cast truncates, so with difficulty 1.2 and proc 0.5 the 2.4
                    // becomes 2, and a proc coefficient of 0 pays nothing.
                    GoldOrb gold = new GoldOrb
                    {
                        origin = damageInfo.position,
                        target = body.mainHurtBox,
                        goldAmount = (uint)(GetCount(body) * amount.Value * (Run.instance.difficultyCoefficient) * (damageInfo.procCoefficient))
                    };
                    // OrbManager takes over the orb from here, so the gold reaches the attacker
                    // through the orb rather than being added directly.
                    OrbManager.instance.AddOrb(gold);
                }
            }
        }
    }
}
