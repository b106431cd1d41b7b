/*
 * Gives a common Utility item that grants a short small armor boost every time its holder
 * activates any skill. Init binds the config value first, then creates the language tokens and the
 * item, and only then installs the skill hook that reads both the config entry and the stack
 * count. The boost lasts the configured time multiplied by the number of stacks.
 */
using RoR2;
using UnityEngine;

using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class Cards : ItemBase<Cards>
    {

        /// <summary>
        /// Seconds of buff per stack, read on every skill activation. It stays unset until
        /// CreateConfig runs.
        /// </summary>
        private ConfigEntry<float> boost;

        public override string ItemName => "Near-Empty Deck";

        public override string ItemLangTokenName => "PLAYINGCARDS";

        public override string ItemPickupDesc => "Gain <style=cIsUtility>brief, low protection</style> after attacking.";

        public override string ItemFullDescription => "Gain a <style=cIsUtility>small armor boost</style> for 0.25 <style=cStack>(+0.25 per stack)</style> seconds after <style=cIsUtility>using any move</style>.";

        public override string ItemLore => "A small-sized deck of playing cards. Or, playing card.\n\rThere lies only one card in this deck, that being the lone Joker card.";

        public override ItemTier Tier => ItemTier.Tier1;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/cards/box.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/cards/finish.png");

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
            // The default of 0.25 matches the item description, so 4 stacks give a 1 second boost.
            boost = config.Bind<float>("Item: " + ItemName, "Buff Time", .25f, "How long does the buff last?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            // An empty rule set, so the item shows no model on any character.
            return new ItemDisplayRuleDict();
        }

        public override void Hooks()
        {
            On.RoR2.CharacterBody.OnSkillActivated += OnSkillActivated;
        }

        private void OnSkillActivated(On.RoR2.CharacterBody.orig_OnSkillActivated orig, CharacterBody self, GenericSkill skill)
        {
            // The original skill logic runs first, and the buff is added after it.
            orig(self, skill);

            // Buffs are added only on the server, so the client copy of this hook does nothing.
            if (NetworkServer.active)
            {
                if (self && self.skillLocator)
                {
                    int stack = GetCount(self);

                    if (stack > 0)
                    {
                        // The duration scales linearly with stacks. For example, 3 stacks at the
                        // default of 0.25 give a buff of 0.75 seconds.
                        self.AddTimedBuff(RoR2Content.Buffs.SmallArmorBoost, (boost.Value * stack));

                    }
                }
            }
        }

    }
}
