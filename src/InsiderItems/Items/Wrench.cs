/*
 * Implements a common item that gives a random short buff whenever its holder goes from out of
 * danger to in danger. The hook runs after the game's own danger-state change, so it sees the new
 * state. Only on the server, and only when the holder has entered danger, it picks one of three
 * buffs with equal odds. The buff lasts for the configured seconds multiplied by the stack count.
 */
using BepInEx.Configuration;
using InsiderItems.Buffs;
using R2API;
using RoR2;
using System;
using R2API.Utils;
using UnityEngine.Networking;
using UnityEngine;

namespace InsiderItems.Items
{
    class Wrench : ItemBase<Wrench>
    {
        public override string ItemName => "Tinkerer's Wrench";

        public override string ItemLangTokenName => "WRENCH";

        public override string ItemPickupDesc => "Gain a random boost while entering danger.";

        /// <summary>
        /// The description reads time.Value, so it can only be built after CreateConfig has bound
        /// that entry.
        /// </summary>
        public override string ItemFullDescription => "Gain a <style=cIsHealing>random boost</style>, being <style=cIsUtility>attack speed</style>, <style=cIsDamage>damage</style>, or <style=cIsUtility>move speed</style> that lasts for " + time.Value.ToString() + " <style=cStack>(+" + time.Value.ToString() + " per stack)</style> seconds after entering danger.";

        public override string ItemLore => "\"What are you doing?\"" +
                                            "\n\r\n\r\"Oh, just messing around with this old comms device.\", opening up a device. \"I bet there's something here that could be repurposed.\"" +
                                            "\n\r\n\r\"M'kay. Well, they're serving dinner right now, so hurry up.\"";

        public override ItemTier Tier => ItemTier.Tier1;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/wrench/wrench.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/wrench/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };

        private ConfigEntry<int> time;

        public override void Init(ConfigFile config)
        {
            // CreateConfig must come before CreateLang, because the description dereferences time,
            // which stays null until it is bound.
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            // The buff length is a whole number of seconds per stack, and the default is 2.
            time = config.Bind<int>("Item: Tinkerers Wrench", "Buff Length", 2, "How long should a buff last (per stack)?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
            On.RoR2.CharacterBody.OnOutOfDangerChanged += CharacterBody_OnOutOfDangerChanged;
        }

        private void CharacterBody_OnOutOfDangerChanged(On.RoR2.CharacterBody.orig_OnOutOfDangerChanged orig, CharacterBody self)
        {
            // Calling orig first lets self.outOfDanger already hold the new state when it is
            // checked below.
            orig(self);
            int itemCount = Wrench.instance.GetCount(self);
            // The event fires on both transitions. The !outOfDanger test keeps only the move into
            // danger, so leaving danger grants nothing.
            if (NetworkServer.active && itemCount > 0 && !self.outOfDanger)
            {
                // The integer Range excludes its upper bound, so rand is 0, 1 or 2, each with
                // equal chance, and one of the three cases always matches.
                int rand = UnityEngine.Random.Range(0, 3);
                switch (rand)
                {
                    case 0:
                        // The duration scales with stacks. With the default of 2 and 3 stacks, the
                        // buff lasts 6 seconds.
                        self.AddTimedBuff(WrenchAttack.instance.Def, time.Value * itemCount);
                        break;
                    case 1:
                        self.AddTimedBuff(WrenchDamage.instance.Def, time.Value * itemCount);
                        break;
                    case 2:
                        self.AddTimedBuff(WrenchMoveSpeed.instance.Def, time.Value * itemCount);
                        break;
                }
            }
        }

    }
}
