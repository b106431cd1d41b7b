/*
 * Registers a no-tier item that has no effect. Init builds its language entries and item
 * definition, while CreateConfig and Hooks are empty. Holding it therefore triggers nothing in
 * play.
 */
using RoR2;
using UnityEngine;

using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class DissolutionDust : ItemBase<DissolutionDust>
    {
        public override string ItemName => "Dust";

        public override string ItemLangTokenName => "DISSOLUTIONDUST";

        public override string ItemPickupDesc => "Dust... Does nothing.";

        public override string ItemFullDescription => "Dust... Does nothing.";

        public override string ItemLore => "It whispers sadly. It is your fault.";

        public override ItemTier Tier => ItemTier.NoTier;

        /// <summary>
        /// The model reuses the drumstick prefab; only the icon comes from the dust image.
        /// </summary>
        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/drumstick/drumstick.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/Dissolution/dust.png");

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
        /// No events are subscribed, so no code reacts to how many of this item a body holds.
        /// </summary>
        public override void Hooks()
        {
        }

    }
}
