/*
 * Gives a common item that adds flat attack speed for each stack until its holder is hit while at
 * low health. At that point all of its stacks are swapped for the same number of the consumed
 * item. One hook adds the speed after every stat recalculation. The other checks health on the
 * server each time a hit is recorded and does the swap, shows the notification and plays the
 * effect.
 */
using RoR2;
using UnityEngine;

using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class Drumstick : ItemBase<Drumstick>
    {

        /// <summary>
        /// Flat attack speed added per stack. It stays unset until CreateConfig binds it.
        /// </summary>
        private ConfigEntry<float> boost;

        public override string ItemName => "Cheap Drumstick";

        public override string ItemLangTokenName => "DRUMSTICK";

        public override string ItemPickupDesc => "Attack faster. Breaks when at low health.";

        public override string ItemFullDescription => "Attack <style=cIsUtility>28% faster</style>. Taking damage to below <style=cIsHealth>25% health</style> <style=cIsUtility>breaks</style> this item.";

        public override string ItemLore => "She plays a song softly. The drummer follows the beat.\n\r\n\rListening, more join in.\n\r\n\rSoon, a band is formed.\n\r\n\rCan you hear them play?";

        public override ItemTier Tier => ItemTier.Tier1;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/drumstick/drumstick.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/drumstick/finish.png");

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
            // The default of 0.28 matches the 28% in the description.
            boost = config.Bind<float>("Item: " + ItemName, "Speed Increase", .28f, "How much attack speed should be added (flatly) per stack?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            // Returns an empty rule set, so no model is attached to any character.
            return new ItemDisplayRuleDict();
        }

        public override void Hooks()
        {
            // Both hooks are instance-independent in effect, since each one reads the count
            // through the shared instance.
            On.RoR2.HealthComponent.UpdateLastHitTime += Hit;
            On.RoR2.CharacterBody.RecalculateStats += Stats;
        }

        private void Stats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            // The bonus is applied after the original recalculation so that it is not overwritten.
            // For example, a base attack speed of 1.0 with 2 stacks becomes 1.56.
            orig(self);

            if (self)
            {
                if (instance.GetCount(self) > 0)
                {
                    self.attackSpeed += boost.Value * instance.GetCount(self);
                }
            }
        }

        private static void Hit(On.RoR2.HealthComponent.orig_UpdateLastHitTime orig, HealthComponent self, float damageValue, Vector3 damagePosition, bool damageIsSilent, GameObject attacker)
        {
            // The original hit-time update runs first, and the break check happens after it.
            orig(self, damageValue, damagePosition, damageIsSilent, attacker);
            if (NetworkServer.active)
            {
                // A hit with no attacker object never breaks the item.
                if (attacker && self && self.body)
                {
                    if (instance.GetCount(self.body) > 0 && self.isHealthLow)
                    {
                        // GiveItem runs before RemoveItem, so the count passed here is still the
                        // full stack. The count passed to RemoveItem is also read before any
                        // removal, so every stack is converted, one for one.
                        self.body.inventory.GiveItem(DrumstickConsumed.instance.ItemDef, instance.GetCount(self.body));
                        self.body.inventory.RemoveItem(Drumstick.instance.ItemDef, instance.GetCount(self.body));
                        CharacterMasterNotificationQueue.PushItemTransformNotification(self.body.master, Drumstick.instance.ItemDef.itemIndex, DrumstickConsumed.instance.ItemDef.itemIndex, CharacterMasterNotificationQueue.TransformationType.Default);
                        EffectData effectData = new EffectData
                        {
                            origin = self.transform.position
                        };
                        effectData.SetNetworkedObjectReference(self.gameObject);
                        // The final true sends the crowbar impact effect to clients, placed at the
                        // holder's position.
                        EffectManager.SpawnEffect(HealthComponent.AssetReferences.crowbarImpactEffectPrefab, effectData, true);
                    }
                }
            }
        }

    }
}
