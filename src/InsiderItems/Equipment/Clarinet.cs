/*
 * Defines a targeted equipment that stuns one enemy for 5 seconds and adds a slow buff to it. Init
 * builds the language entries, a custom targeting reticle and the equipment, then hooks the base
 * class's targeting update into every EquipmentSlot Update, so the TargetingControllerComponent on
 * a slot keeps tracking a target each frame. When the equipment is used, ActivateEquipment reads
 * that component's finder and applies both effects to the first hurt box it returns.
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
using R2API.Networking.Interfaces;
using R2API.Networking;

namespace InsiderItems.Equipment
{
    class Clarinet : EquipmentBase<Clarinet>
    {
        public override string EquipmentName => "R.J.'s Clarinet";

        public override string EquipmentLangTokenName => "CLARINET";

        public override string EquipmentPickupDesc => "Slow and stun an enemy.";

        public override string EquipmentFullDescription => "Play a sharp note and cause an enemy to be <style=cIsUtility>stunned for 5 seconds and slowed permanently</style>.";

        public override string EquipmentLore => "Order: Standard Clarinet (Black)\r\nTracking Number: 8934*********\r\nEstimated Delivery: 04/06/2056\r\nShipping Method:  Standard\r\nShipping Address: Timviech High School, Earth\r\nShipping Details: \r\n\r\nJust a standard clarinet. Is R.J. doing band now? Cool stuff.";

        public override GameObject EquipmentModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/clarinet/clarinet.prefab");

        public override Sprite EquipmentIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/clarinet/finish.png");

        public override float Cooldown => 40f;

        public override bool UseTargeting => true;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            // Runs before Hooks so TargetingIndicatorPrefabBase is already set when the Update
            // hook starts driving targeting.
            CreateTargetingIndicator();
            CreateEquipment();
            Hooks();
        }

        protected override void CreateConfig(ConfigFile config)
        {
        }

        public override void Hooks()
        {
            // Attaches to the Update of every EquipmentSlot; UpdateTargeting is what keeps current
            // the target that ActivateEquipment later reads.
            On.RoR2.EquipmentSlot.Update += UpdateTargeting;
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var rules = new ItemDisplayRuleDict();

            return rules;
        }

        private void CreateTargetingIndicator()
        {
            // Clones the game's stock indicator prefab without network registration, then restyles
            // its sprite and text below.
            TargetingIndicatorPrefabBase = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/WoodSpriteIndicator"), "ExampleIndicator", false);

            TargetingIndicatorPrefabBase.GetComponentInChildren<SpriteRenderer>().sprite = Assets.resources.LoadAsset<Sprite>("Assets/Import/reticle.png");
            // The same colour goes on the reticle sprite and the label text so both read as one
            // indicator, and the sprite's rotation is reset to identity.
            TargetingIndicatorPrefabBase.GetComponentInChildren<SpriteRenderer>().color = new Color(0.423f, 1f, 0.749f);
            TargetingIndicatorPrefabBase.GetComponentInChildren<SpriteRenderer>().transform.rotation = Quaternion.identity;
            TargetingIndicatorPrefabBase.GetComponentInChildren<TextMeshPro>().color = new Color(0.423f, 1f, 0.749f);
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
                // Takes the finder's first result as the single target, so only one enemy is
                // affected per use.
                HurtBox hurtBox = com.TargetFinder.GetResults().First();
                if (hurtBox)
                {
                    // Stun length is 5 seconds, matching the description; the slow buff below is
                    // added with no timer, so it stays until something removes it.
                    SetStateOnHurt.SetStunOnObject(hurtBox.healthComponent.gameObject, 5);

                    hurtBox.healthComponent.body.AddBuff(RoR2Content.Buffs.Slow60);
                }
                // Reports success whenever a target object exists, even if the hurt box check
                // above fails.
                return true;
            }
            return false;
        }
    }
}
