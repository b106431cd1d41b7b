/*
 * Defines a Tier3 item whose holder's hits have a configurable chance to land a second, much
 * larger hit. Init binds the config entries, then runs the base's language and item setup, then
 * hooks enemy hits. On each server-side hit, Explode lets the game process the hit, reads the
 * attacker's stack count and rolls. On success it builds a fresh DamageInfo scaled from the
 * original hit and applies it to the victim's HealthComponent.
 */
using BepInEx.Configuration;
using R2API;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Items
{
    class Accelerator : ItemBase<Accelerator>
    {
        public override string ItemName => "Charged Bullet Accelerator";

        public override string ItemLangTokenName => "ACCELERATOR";

        public override string ItemPickupDesc => "Each shot fired has a chance to deal much higher damage.";

        public override string ItemFullDescription => "When firing, each shot has a <style=cIsDamage>5% chance</style> to " +
            "have an additional <style=cIsDamage>1000% damage</style> <style=cStack>(+250% per stack)</style>.";


        public override string ItemLore => "The attachment whirrs lowly. It's barely audible.\n\r\n\r" + 
            "Flipping the switch, it switches into a higher gear, and begins whirring far louder.\n\r\n\r" + 
            "It's deafening.\n\r\n\r" + 
            "He fires the shot, killing thousands in one shot.\n\r\n\r" + 
            "He falls dead from electric shock.\n\r\n\r" + 
            "\"No good. These bullet accelerators have killed more of our men than beasts.\"\n\r\n\r" + 
            "\"Will we get rid of them?\"\n\r\n\r" + 
            "\"No.\"";

        public override ItemTier Tier => ItemTier.Tier3;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/accel/box.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/accel_icon/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };


        /// <summary>
        /// Multiplier on the original hit for the first stack; each further stack adds a quarter of
        /// it, so the default 10 gives 10x, plus 2.5x per extra stack.
        /// </summary>
        private ConfigEntry<float> boost;
        /// <summary>
        /// Percent chance per hit on a 0 to 100 scale, as Util.CheckRoll takes it; the default 5
        /// means 5%.
        /// </summary>
        private ConfigEntry<int> chance;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            boost = config.Bind<float>("Item: " + ItemName, "Damage Increase", 10f, "By how much should the damage be multiplied? (10 = 1000%, etc.)");
            chance = config.Bind<int>("Item: " + ItemName, "Chance", 5, "Chance to spike damage? (5 = 5%, 10 = 10%, etc.)");
        }
        public override void CreateAchievementLang()
        {
            // Registers the OneHitBoss unlockable and attaches it to this item's definition, so
            // the item is gated behind that achievement.
            UnlockableDef = UnlockableAPI.AddUnlockable<Unlockable.OneHitBoss>();
            LanguageAPI.Add("INSIDER_ONEHITBOSS_ACHIEVEMENT_NAME", "Power Move");
            LanguageAPI.Add("INSIDER_ONEHITBOSS_ACHIEVEMENT_DESCRIPTION", "Kill an elite by dealing damage equal to their health.");
            ItemDef.unlockableDef = UnlockableDef;
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();

        }


        public override void Hooks()
        {
            On.RoR2.GlobalEventManager.OnHitEnemy += Explode;
        }

        public void Explode(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, UnityEngine.GameObject victim)
        {
            // The game's own hit handling runs first, so normal on-hit effects happen whether or
            // not the bonus triggers.
            orig.Invoke(self, info, victim);
            // Bonus damage is applied only on the server and only when an attacker object exists.
            if (!NetworkServer.active || !info.attacker)
            {
                return;
            }
            if (!victim)
            {
                return;
            }

            if (info.attacker.GetComponent<CharacterBody>() && victim.GetComponent<CharacterBody>())
            {
                CharacterBody enemy = victim.GetComponent<CharacterBody>();
                CharacterBody attacker = info.attacker.GetComponent<CharacterBody>();
                if (attacker.inventory == null)
                {
                    return;
                }
                int amt = attacker.inventory.GetItemCount(Accelerator.instance.ItemDef);
                if (amt > 0)
                {
                    // The roll is given the attacker's master, so that master's luck can affect
                    // the chance.
                    if (Util.CheckRoll(chance.Value, attacker.master))
                    { // chance roll, damage boost
                        // A new DamageInfo is built rather than changing the original hit; it
                        // copies attacker, inflictor, crit, position and proc chain from the hit.
                        DamageInfo newdmg = new DamageInfo { attacker = info.attacker, inflictor = info.inflictor, crit = info.crit, position = info.position, procChainMask = info.procChainMask };
                        newdmg.procCoefficient = 1.0f;
                        newdmg.force = Vector3.zero;
                        // With boost 10, one stack gives 10 + 2.5*0 = 10x the hit and three stacks
                        // give 10 + 2.5*2 = 15x, so a 20-damage hit with three stacks adds 300.
                        newdmg.damage = info.damage * (boost.Value + ((boost.Value / 4) * (amt - 1)));
                        newdmg.damageType = DamageType.Generic;
                        newdmg.damageColorIndex = DamageColorIndex.WeakPoint;
                        enemy.GetComponent<HealthComponent>().TakeDamage(newdmg);
                    }
                }
            }
        }
    }
}
