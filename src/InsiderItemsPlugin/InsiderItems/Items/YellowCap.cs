/*
 * Implements a legendary item whose damage, movement speed and attack speed bonuses are rolled at
 * random. Three rolls are held on the single shared item instance and drawn again at the start of
 * every run. A stat hook turns each roll into a multiplier bonus by dividing it by a divisor that
 * shrinks with stack count, so more stacks give larger bonuses up to a cap.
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
    class YellowCap : ItemBase<YellowCap>
    {
        /// <summary>
        /// Both arguments are ints, so Range returns a whole number from 0 to 99. It is stored as a
        /// float, and every body holding the item shares it.
        /// </summary>
        public float damageMultAdd = UnityEngine.Random.Range(0, 100);

        public float moveSpeedMultAdd = UnityEngine.Random.Range(0, 100);

        public float attackSpeedMultAdd = UnityEngine.Random.Range(0, 100);

        public override string ItemName => "Yellow Cap";

        public override string ItemLangTokenName => "YELLOWCAP";

        public override string ItemPickupDesc => "Every version is personalized.";

        public override string ItemFullDescription => "Gain a random boost to <style=cIsDamage>damage, attack speed, and move speed</style> <style=cStack>(Stacks grant higher boosts)</style>. <style=cIsUtility>Amount changes each run</style>.";

        public override string ItemLore => "Hopoo's experimental AI adapts and subtly creates a slightly altered version of the game tailored specifically for you," +
            " appealing to you subconsciously in ways you don't even notice, as well as attempting to mess with you and study how you react to it. Have you" +
            " ever played someone else's copy of Risk of Rain 2? Have you ever felt like something was just a little bit off? That's why. That's how. This" +
            " is much more than just simple experimentation with procedural generation, however. There are many layers to this, and some of them are more" +
            " sinister and malicious than others. Risk of Rain 2 is, at its core, an insidious and evil work of human creation.";

        public override ItemTier Tier => ItemTier.Tier3;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/yellowcap/yellowcap.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/yellowcap/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility, ItemTag.Damage };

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
            RecalculateStatsAPI.GetStatCoefficients += StatIncrease;
            Run.onRunStartGlobal += Run_onRunStartGlobal;
        }

        private void Run_onRunStartGlobal(Run obj)
        {
            // The three values are rolled again whenever a run starts, so bonuses stay fixed
            // within a run but change between runs.
            damageMultAdd = UnityEngine.Random.Range(0, 100);

            moveSpeedMultAdd = UnityEngine.Random.Range(0, 100);

            attackSpeedMultAdd = UnityEngine.Random.Range(0, 100);
        }

        public void StatIncrease(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (GetCount(body) > 0)
            {
                // The divisor is 100 for 1 stack, 75 for 2 stacks, 50 for 3 stacks and 25 for 4
                // stacks. It stays at 25 from then on, so stacks beyond the fourth add nothing.
                int countDiv = Math.Max(100 - ((GetCount(body) - 1) * 25), 25);

                // A damage roll of 60 with 3 stacks gives 60 / 50 = 1.2 added to the damage
                // multiplier. With 1 stack, the same roll gives 0.6.
                args.damageMultAdd += damageMultAdd / countDiv;

                args.moveSpeedMultAdd += moveSpeedMultAdd / countDiv;

                // The hook only adds to the totals each time stats are recalculated. A new roll
                // therefore reaches a body only at that body's next recalculation.
                args.attackSpeedMultAdd += attackSpeedMultAdd / countDiv;
            }
        }
    }
}
