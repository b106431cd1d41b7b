/*
 * Registers a no-tier item with no behaviour. Init still runs config, language, item creation and
 * hooks in the usual order, even though CreateConfig and Hooks are empty.
 */
using RoR2;
using UnityEngine;

using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class DrumstickConsumed : ItemBase<DrumstickConsumed>
    {
        public override string ItemName => "Broken Drumstick";

        public override string ItemLangTokenName => "DRUMSTICKCONSUMED";

        public override string ItemPickupDesc => "A broken stick with no use.";

        public override string ItemFullDescription => "A broken stick with no use.";

        public override string ItemLore => "It broke. Whoops.";

        public override ItemTier Tier => ItemTier.NoTier;

        /// <summary>
        /// Shares the drumstick prefab model; the separate finish2 icon is what tells this item
        /// apart visually.
        /// </summary>
        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/drumstick/drumstick.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/drumstick/finish2.png");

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
            return new ItemDisplayRuleDict();
        }

        /// <summary>
        /// Left empty, so this item's count affects nothing; it exists only to be held and
        /// displayed.
        /// </summary>
        public override void Hooks()
        {
        }

    }
}
