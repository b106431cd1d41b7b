/*
 * Defines a tier-1 utility item that grants a timed speed buff after a Utility skill is used.
 * CreateConfig binds the buff length, and both ItemFullDescription and the hook read it, so Init
 * binds config before building language and the item. The hook runs on the server after the
 * original skill activation. It grants CheeseBuff for a time scaled by the holder's stack count.
 */
using RoR2;
using UnityEngine;

using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class CheeseWheel : ItemBase<CheeseWheel>
    {

        /// <summary>
        /// Seconds of buff per stack. It must be bound by CreateConfig before ItemFullDescription
        /// or OnSkillActivated reads it.
        /// </summary>
        private ConfigEntry<int> boost;

        public override string ItemName => "Cheese Wheel";

        public override string ItemLangTokenName => "CHEESEWHEEL";

        public override string ItemPickupDesc => "Move faster after using your Utility.";

        public override string ItemFullDescription => "Using your Utility gives a <style=cIsUtility>400% speed boost</style> for " + boost.Value + " <style=cStack>(+" + boost.Value + " per stack)</style> seconds.";

        public override string ItemLore => "\"Gee, this sure is good, where'd you get it from?\"\n\r\n\r\"Hey, where'd you go?\"";

        public override ItemTier Tier => ItemTier.Tier1;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/cheese/cheese.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/cheese/finish.png");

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
            boost = config.Bind<int>("Item: " + ItemName, "Buff Time", 2, "How long does the buff last?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();
        }

        public override void Hooks()
        {
            On.RoR2.CharacterBody.OnSkillActivated += OnSkillActivated;
        }

        private void OnSkillActivated(On.RoR2.CharacterBody.orig_OnSkillActivated orig, CharacterBody self, GenericSkill skill)
        {
            orig(self, skill);
            if (NetworkServer.active)
            {
                // Guards against a destroyed body or one with no skill locator before looking up
                // the slot.
                if (self && self.skillLocator)
                {
                    // FindSkillSlot maps the activated skill back to its slot, so only the Utility
                    // skill triggers the buff, not primary, secondary or special.
                    if (self.skillLocator.FindSkillSlot(skill) == SkillSlot.Utility)
                    {

                        int stack = GetCount(self);

                        if (stack > 0)
                        {
                            // The duration is boost times stacks: with the default 2 seconds and 3
                            // copies the buff lasts 6 seconds. With zero copies no buff is added
                            // at all.
                            self.AddTimedBuff(InsiderItems.Buffs.CheeseBuff.instance.Def, (boost.Value * stack));
                        }
                    }
                }
            }
        }

    }
}
