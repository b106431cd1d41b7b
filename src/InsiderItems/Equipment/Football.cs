/*
 * Defines a targeted, single-use equipment that outright kills one enemy. Init builds the language
 * entries, a custom targeting reticle and the equipment, then hooks the base class's targeting
 * update into every EquipmentSlot Update so each slot's TargetingControllerComponent keeps a
 * current target. On use, ActivateEquipment takes the first hurt box from that component's finder,
 * kills the owning master and clears the user's equipment slot.
 */
using BepInEx.Configuration;
using InsiderItems.Buffs;
using R2API;
using RoR2;
using System.Linq;
using R2API.Utils;
using UnityEngine.Networking;
using UnityEngine;
using RoR2.UI;
using TMPro;
using EntityStates.Engi.SpiderMine;

namespace InsiderItems.Equipment
{
    class Football : EquipmentBase<Football>
    {
        public override string EquipmentName => "Chiseled Football";

        public override string EquipmentLangTokenName => "FOOTBALL";

        public override string EquipmentPickupDesc => "It's official size; but not official weight!";

        public override string EquipmentFullDescription => "<style=cIsDamage>Instantly kill any enemy</style>. Lose the item afterwards.";

        public override string EquipmentLore => "Order: Chiseled Rock\r\nTracking Number: 64128********\r\nEstimated Delivery: 12/11/2045\r\nShipping Method: Secure\r\nShipping Address: \"Large Castle\", found near Gimbala, Earth\r\nShipping Details: \r\n\r\nThis was a strange order. Be careful using this.";

        public override GameObject EquipmentModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/football/football.prefab");

        public override Sprite EquipmentIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/football/finish.png");

        public override float Cooldown => 12f;

        public override bool UseTargeting => true;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            // Built before Hooks so the indicator prefab exists once the Update hook starts
            // targeting.
            CreateTargetingIndicator();
            CreateEquipment();
            Hooks();
        }

        protected override void CreateConfig(ConfigFile config)
        {
        }

        public override void Hooks()
        {
            On.RoR2.EquipmentSlot.Update += UpdateTargeting;
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var rules = new ItemDisplayRuleDict();

            return rules;
        }

        private void CreateTargetingIndicator()
        {
            // Clones the stock indicator without network registration, then swaps in this item's
            // own reticle sprite and a tint shared by the sprite and the text.
            TargetingIndicatorPrefabBase = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/WoodSpriteIndicator"), "ExampleIndicator", false);

            TargetingIndicatorPrefabBase.GetComponentInChildren<SpriteRenderer>().sprite = Assets.resources.LoadAsset<Sprite>("Assets/Import/reticle2.png");
            TargetingIndicatorPrefabBase.GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 0.423f, 0.549f);
            TargetingIndicatorPrefabBase.GetComponentInChildren<SpriteRenderer>().transform.rotation = Quaternion.identity;
            TargetingIndicatorPrefabBase.GetComponentInChildren<TextMeshPro>().color = new Color(1f, 0.423f, 0.549f);
        }

        protected override bool ActivateEquipment(EquipmentSlot slot)
        {
            if (!slot.characterBody || !slot.characterBody.inputBank)
            {
                // Exit out of the function entirely if this reference doesn't exist.
                return false;
            }

            // Script to fire our equipment we're targeting.
            EquipmentBase.TargetingControllerComponent com = slot.GetComponent<EquipmentBase.TargetingControllerComponent>();
            if (com && com.TargetObject) // Null and destroy checks are implicit using :bool. Objects that are destroyed will come back as null.
            {
                HurtBox hurtBox = com.TargetFinder.GetResults().First();
                if (hurtBox)
                {
                    // TrueKill acts on the target's CharacterMaster, so the kill goes through the
                    // master rather than dealing damage to the health component.
                    hurtBox.healthComponent.body.master.TrueKill();

                    // Setting the user's equipment to None is what makes the item single-use; this
                    // only happens when a hurt box was found, so a use with no hurt box keeps the
                    // item.
                    slot.characterBody.inventory.SetEquipmentIndex(EquipmentIndex.None);
                }
                // Returns true whenever a target object exists, whether or not a hurt box passed
                // the check above.
                return true;
            }
            return false;
        }
    }
}
