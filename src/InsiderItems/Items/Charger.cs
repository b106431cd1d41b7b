/*
 * Defines a tier-2 damage item that reacts to critical hits. Hooks subscribes Charge to the global
 * on-hit event. On the server, after the normal hit logic, Charge adds one Shocked buff to the
 * victim whenever an attacker holding the item lands a crit. Init binds config, builds language
 * and the item definition, then installs the hook. CreateAchievementLang ties the item to the
 * CritCombo unlockable.
 */
using RoR2;
using UnityEngine;

using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class Charger : ItemBase<Charger>
    {

        public override string ItemName => "Charging Block";

        public override string ItemLangTokenName => "CHARGER";

        public override string ItemPickupDesc => "Criticals increase damage overall for a short period.";

        public override string ItemFullDescription => "Critical hits give a <style=cIsDamage>10% damage</style> <style=cStack>(+10% per stack)</style> boost on the attacked enemy. Reaching <style=cIsUtility>10 stacks</style> of Shocked removes all stacks and <style=cIsUtility>stuns</style> the enemy.";

        public override string ItemLore => "Order: Portable USB Charging Block\r\nTracking Number: 242**********\r\nEstimated Delivery: 12/27/2057\r\nShipping Method:  Standard\r\nShipping Address: Colony 4.1b Corridor 3, Scorpii\r\nShipping Details: \r\n\r\nI've heard Scorpii doesn't have much when it comes to charging outlets. Are you sure you want this?";

        public override ItemTier Tier => ItemTier.Tier2;

        public override GameObject ItemModel => Assets.resources2.LoadAsset<GameObject>("Assets/Import/charger/charger.prefab");

        public override Sprite ItemIcon => Assets.resources2.LoadAsset<Sprite>("Assets/Import/charger/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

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

        public override void CreateAchievementLang()
        {
            // The unlockable is registered first so UnlockableDef is set before it is copied onto
            // ItemDef at the end; ItemDef must already exist when this runs.
            UnlockableDef = UnlockableAPI.AddUnlockable<Unlockable.CritCombo>();

            LanguageAPI.Add("INSIDER_CRITCOMBO_ACHIEVEMENT_NAME", "100% Charged!");

            LanguageAPI.Add("INSIDER_CRITCOMBO_ACHIEVEMENT_DESCRIPTION", "Have 10 shots in a row be critical.");

            ItemDef.unlockableDef = UnlockableDef;
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();
        }

        public override void Hooks()
        {
            On.RoR2.GlobalEventManager.OnHitEnemy += Charge;
        }

            /// <summary>
            /// Static, so it reaches the item only through the shared instance. orig runs first so
            /// the game's own on-hit effects finish before the buff is added.
            /// </summary>
            public static void Charge(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, GameObject victim)
        {
            orig(self, info, victim);

            // Buffs are only applied on the server. Both attacker and victim need a CharacterBody,
            // so hits from or on objects without one are ignored.
            if (NetworkServer.active && info.attacker != null && info.attacker.GetComponent<CharacterBody>() && victim.GetComponent<CharacterBody>())
            {
                CharacterBody attacker = info.attacker.GetComponent<CharacterBody>();
                CharacterBody body = victim.GetComponent<CharacterBody>();
                if (attacker.inventory != null)
                {
                    int stack = attacker.inventory.GetItemCount(instance.ItemDef);

                    // The stack count only gates the effect: each critical hit adds exactly one
                    // Shocked stack, whether the attacker holds one copy or five.
                    if (stack > 0 && info.crit)
                    {
                        body.AddBuff(Buffs.Shocked.instance.Def);

                    }
                }
            }
        }

    }
}
