/*
 * Gives a legendary item that makes its holder cloaked and armored right after it uses its Special
 * skill. The server reads the skill's remaining cooldown once the original activation has run. It
 * halves that cooldown and adds one second for each stack past the first. Both buffs get the same
 * duration.
 */
using RoR2;
using UnityEngine;

using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class DemonicMask : ItemBase<DemonicMask>
    {
        public override string ItemName => "Silent Mask";

        public override string ItemLangTokenName => "MASK";

        public override string ItemPickupDesc => "Become invisible and intangible momentarily when using your Special.";

        public override string ItemFullDescription => "Become <style=cIsUtility>invisible and armored</style> for half the time of your cooldown <style=cStack>(+1 second per stack)</style> when using your Special ability.";

        public override string ItemLore => "A ferocious war.\n\r\n\rLasting for years on end.\n\r\n\rThis was the battle to turn the tides.\n\r\n\rOnly two are left, against five others. One, out of ammo, resorts to his pistol. His friend stops him from trying to kill an enemy.\n\r\n\rHe says, \"I'll handle this.\"\n\r\n\rHe puts on a mask, and vanishes from his friend's sight.\n\r\n\rOnly two are left, against none others.";

        public override ItemTier Tier => ItemTier.Tier3;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/mask/mask.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/mask/finish.png");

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
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            // Returns an empty rule set, so no model is attached to any character.
            return new ItemDisplayRuleDict();
        }

        public override void Hooks()
        {
            On.RoR2.CharacterBody.OnSkillActivated += OnSkillActivated;
        }

        private void OnSkillActivated(On.RoR2.CharacterBody.orig_OnSkillActivated orig, CharacterBody self, GenericSkill skill)
        {
            // The original activation runs first, so the cooldownRemaining read below is its value
            // after the skill was used.
            orig(self, skill);
            if (NetworkServer.active)
            {
                if (self && self.skillLocator)
                {
                    // Only activations from the Special slot count. Primary, secondary and utility
                    // skills are ignored.
                    if (self.skillLocator.FindSkillSlot(skill) == SkillSlot.Special)
                    {
                        // With a cooldown of 8 seconds remaining, the base duration is 4 seconds.
                        float buffTime = skill.cooldownRemaining / 2;

                        int stack = GetCount(self);

                        if (stack > 0)
                        {
                            // One stack uses the base duration as it is. For example, 3 stacks
                            // with a base of 4 give 4 + 2 = 6 seconds, for both the armor boost
                            // and the cloak.
                            self.AddTimedBuff(RoR2Content.Buffs.ArmorBoost, buffTime + (stack - 1));

                            self.AddTimedBuff(RoR2Content.Buffs.Cloak, buffTime + (stack - 1));
                        }
                    }
                }
            }
        }

    }
}
