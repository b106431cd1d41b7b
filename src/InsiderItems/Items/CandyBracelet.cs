/*
 * Defines a common-tier healing item that restores a fraction of health each time its holder
 * activates equipment. Hooks subscribes UseEquipment to EquipmentSlot.onServerEquipmentActivated.
 * The handler reads the configurable fraction bound in CreateConfig, multiplies it by the body's
 * stack count and heals through the body's HealthComponent.
 */
using BepInEx.Configuration;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Items
{
    class CandyBracelet : ItemBase<CandyBracelet>
    {
        public override string ItemName => "Candy Bracelet";

        public override string ItemLangTokenName => "CANDYBRACELET";

        public override string ItemPickupDesc => "Using your equipment heals you.";

        public override string ItemFullDescription => "Using your equipment <style=cIsHealing>heals 5%</style> <style=cStack>(+5% per stack)</style> of your health.";

        public override string ItemLore => "Order: Candy Bracelets (20-Pack)\r\nTracking Number: 146**********\r\nEstimated Delivery: 02/14/2056\r\nShipping Method:  Standard\r\nShipping Address: Timviech Elementary School, Earth\r\nShipping Details: \r\n\r\nAs you wanted, a 20-pack of candy bracelets for you and your favorite class! I know you like them a lot, so I got you the best kind we had in stock. Hope you have a good Valentine's Day!";

        public override ItemTier Tier => ItemTier.Tier1;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/candy/candy.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/candy_icon/finish.png");
        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing  };

        /// <summary>
        /// Fraction of full health healed per stack on each activation; 0.05 means 5%.
        /// </summary>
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
            boost = config.Bind<float>("Item: " + ItemName, "Healing Amount", 0.05f, "How much health is given on use (by percent)?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();

        }

        public override void Hooks()
        {
            EquipmentSlot.onServerEquipmentActivated += UseEquipment;
        }

        public void UseEquipment(EquipmentSlot slot, EquipmentIndex index)
        {
            // Only the server applies the heal. On any other peer, the activation does nothing
            // here.
            if (NetworkServer.active)
            {
                CharacterBody body = slot.characterBody;
                // Slots without a body or inventory are skipped, since the stack count comes from
                // the inventory.
                if (body != null)
                {
                    if (body.inventory != null)
                    {
                        int stack = body.inventory.GetItemCount(CandyBracelet.instance.ItemDef);
                        if (stack > 0)
                        {
                            // Healing scales linearly: two stacks at the default 0.05 heal 0.10 of
                            // full health. The default argument passes an empty proc chain mask.
                            slot.characterBody.healthComponent.HealFraction(boost.Value * stack, default); // heals based on stack
                        }
                    }

                }
            }
        }
    }
}
