/*
 * Implements a void item that punishes enemies for hitting its holder. A hook on every hit, run on
 * the server, checks whether the body that was struck carries the item. If it does, the attacker
 * takes damage equal to a share of its current health, and the holder heals by the same share,
 * rounded up. The share comes from one config value: the first stack gives the full value, and
 * each extra stack adds half of it. The item takes the place of Leeching Seed.
 */
using BepInEx.Configuration;
using InsiderItems.Buffs;
using R2API;
using RoR2;
using RoR2.Orbs;
using UnityEngine.Networking;
using UnityEngine;

namespace InsiderItems.Items
{
    class VoidLeech : ItemBase<VoidLeech>
    {
        public override string ItemName => "Warped Sprout";

        public override string ItemLangTokenName => "VOIDLEECH";

        public override string ItemPickupDesc => "Enemies hitting you take damage and heal you slightly. <style=cIsVoid>Corrupts all Leeching Seeds</style>.";

        public override string ItemFullDescription => "When an enemy hits you, <style=cIsHealing>steal 2%</style> <style=cStack>(+1% per stack)</style> of their health. Health always rounds up. <style=cIsVoid>Corrupts all Leeching Seeds</style>.";

        public override string ItemLore => "\"What the hell is this stuff? It's clinging on to me a like a leech.\"" +
                                                        "\n\r\n\rIt slowly grows." +
                                                        "\n\r\n\r\"It's wrapped up tight now, Captain, should I take it off me?\"" +
                                                        "\n\r\n\rIt grows." +
                                                        "\n\r\n\r\"The flora is wrapped around fully, Captain, do I take it off?\"" +
                                                        "\n\r\n\rIt quickly grows." +
                                                        "\n\r\n\r\n\r<style=cEvent>[ DATA EXPUNGED ]</style>";

        public override ItemTier Tier => ItemTier.VoidTier2;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/seed/seed.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/seed_icon/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing };

        public override bool IsVoid => true;

        /// <summary>
        /// Leeching Seed is the item this one corrupts, and the pairing takes effect together with
        /// IsVoid above.
        /// </summary>
        public override ItemDef VoidReplacementDef { get => RoR2Content.Items.Seed; }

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
            // The value is the first-stack fraction of the attacker's health, so 0.02 means 2%.
            // Every further stack adds half of this value.
            boost = config.Bind<float>("Item: " + ItemName, "Lifesteal Percent", 0.02f, "How much health is leeched on hit?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
            On.RoR2.GlobalEventManager.OnHitAll += Leech;
        }

        public void Leech(On.RoR2.GlobalEventManager.orig_OnHitAll orig, GlobalEventManager self, DamageInfo info, GameObject hitObject)
        {
            // The original hit handling runs first, so the normal hit finishes before any
            // retaliation is applied.
            orig(self, info, hitObject);

            // Only the server applies the drain. A hit with no attacker, such as environmental
            // damage, has nobody to drain from.
            if (!NetworkServer.active || info.attacker == null || hitObject == null)
            {
                return;
            }

            // Both ends of the hit must be character bodies. Rejected hits are skipped, so a
            // blocked hit gives no drain.
            if (info.attacker.GetComponent<CharacterBody>() && hitObject.GetComponent<CharacterBody>() && !info.rejected)
            {
                CharacterBody attackerCB = info.attacker.GetComponent<CharacterBody>();
                CharacterBody victimCB = hitObject.GetComponent<CharacterBody>();

                if (victimCB.inventory == null)
                {
                    // Exit out of the function entirely if inventory doesn't exist.
                    return;
                }

                // The count is read from the body that was hit, not from the attacker. The holder
                // is the one who gets struck, and the attacker pays the cost.
                int itemCount = victimCB.inventory.GetItemCount(VoidLeech.instance.ItemDef);
                if (itemCount > 0)
                {
                    // Health is captured before TakeDamage below. This means the heal is based on
                    // the attacker's health before the drain, not after it.
                    float drain = info.attacker.GetComponent<HealthComponent>().health;
                    DamageInfo damageInfo = new DamageInfo();
                    damageInfo.attacker = victimCB.gameObject;
                    // A proc coefficient of zero keeps the retaliation damage from triggering
                    // on-hit effects of its own.
                    damageInfo.procCoefficient = 0f;
                    damageInfo.inflictor = victimCB.gameObject;
                    damageInfo.force = Vector3.zero;
                    // For example, with 3 stacks and a value of 0.02 the fraction is 0.02 + 0.01 ×
                    // 2 = 0.04, so an attacker at 500 health takes 20 damage.
                    damageInfo.damage = info.attacker.GetComponent<HealthComponent>().health * (boost.Value + (boost.Value / 2 * (itemCount - 1)));
                    info.attacker.GetComponent<HealthComponent>().TakeDamage(damageInfo);
                    // The heal uses the same fraction of the captured health and rounds it up with
                    // CeilToInt. At 333 health and 0.04, the drain is 13.32, and the holder heals
                    // 14.
                    victimCB.GetComponent<HealthComponent>().Heal(Mathf.CeilToInt(drain * (boost.Value + (boost.Value / 2 * (itemCount - 1)))), new ProcChainMask(), true);
                }
            }
        }
    }
}
