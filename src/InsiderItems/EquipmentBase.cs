/*
 * Base for equipment: a subclass supplies texts, model, icon and cooldown, and calls CreateLang
 * and CreateEquipment, which register the INSIDER_EQUIPMENT_<token> texts and an EquipmentDef
 * pointing to those keys. CreateEquipment also hooks EquipmentSlot.PerformEquipmentAction for this
 * object, so using this equipment runs the subclass's ActivateEquipment while any other equipment
 * falls through to the next handler. UpdateTargeting has the shape of an EquipmentSlot.Update
 * hook; once attached, it keeps a TargetingControllerComponent on the slot's object that holds the
 * nearest enemy and moves an indicator onto it. EquipmentBase<T> adds a static instance for each
 * subclass.
 */
using BepInEx.Configuration;
using R2API;
using RoR2;
using System.Linq;
using UnityEngine;

namespace InsiderItems
{
    public abstract class EquipmentBase<T> : EquipmentBase where T : EquipmentBase<T>
    {
        public static T instance { get; private set; }

        public EquipmentBase()
        {
            instance = this as T;
        }
    }

    public abstract class EquipmentBase
    {
        public abstract string EquipmentName { get; }
        public abstract string EquipmentLangTokenName { get; }
        public abstract string EquipmentPickupDesc { get; }
        public abstract string EquipmentFullDescription { get; }
        public abstract string EquipmentLore { get; }

        public abstract GameObject EquipmentModel { get; }
        public abstract Sprite EquipmentIcon { get; }

        /// <summary>
        /// CreateEquipment copies this value into the def once, so it must be fixed before that
        /// call.
        /// </summary>
        public virtual float Cooldown => 60f;
        /// <summary>
        /// When false, UpdateTargeting returns right after the game's update and adds no component.
        /// </summary>
        public virtual bool UseTargeting => false;
        /// <summary>
        /// Read only when UpdateTargeting first adds the component to a slot, so it must be set
        /// before the equipment is first held.
        /// </summary>
        public GameObject TargetingIndicatorPrefabBase = null;

        public EquipmentDef EquipmentDef;

        public abstract void Init(ConfigFile config);

        protected abstract void CreateConfig(ConfigFile config);

        protected void CreateLang()
        {
            LanguageAPI.Add("INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_NAME", EquipmentName);
            LanguageAPI.Add("INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_PICKUP", EquipmentPickupDesc);
            LanguageAPI.Add("INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_DESCRIPTION", EquipmentFullDescription);
            LanguageAPI.Add("INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_LORE", EquipmentLore);
        }

        public abstract ItemDisplayRuleDict CreateItemDisplayRules();

        protected void CreateEquipment()
        {
            EquipmentDef = ScriptableObject.CreateInstance<EquipmentDef>();
            EquipmentDef.name = "INSIDER_EQUIPMENT_" + EquipmentLangTokenName;
            EquipmentDef.nameToken = "INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_NAME";
            EquipmentDef.pickupToken = "INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_PICKUP";
            EquipmentDef.descriptionToken = "INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_DESCRIPTION";
            EquipmentDef.loreToken = "INSIDER_EQUIPMENT_" + EquipmentLangTokenName + "_LORE";
            EquipmentDef.pickupModelPrefab = EquipmentModel;
            EquipmentDef.pickupIconSprite = EquipmentIcon;
            EquipmentDef.cooldown = Cooldown;
            EquipmentDef.canDrop = true;

            ItemAPI.Add(new CustomEquipment(EquipmentDef, CreateItemDisplayRules()));
            // The handler is an instance method, so each equipment object adds its own and they
            // chain; each one passes on any def that is not its own.
            On.RoR2.EquipmentSlot.PerformEquipmentAction += PerformEquipmentAction;
        }

        private bool PerformEquipmentAction(On.RoR2.EquipmentSlot.orig_PerformEquipmentAction orig, EquipmentSlot self, EquipmentDef equipmentDef)
        {
            // Compared by reference with the def this object created.
            if (equipmentDef == EquipmentDef)
            {
                // The subclass's return value becomes the action's result, and the rest of the
                // chain is skipped for this equipment.
                return ActivateEquipment(self);
            }
            return orig(self, equipmentDef);
        }

        protected abstract bool ActivateEquipment(EquipmentSlot slot);

        public virtual void Hooks()
        {
        }

        // Keeps the nearest enemy of the holder as the target while the slot holds this equipment.
        protected void UpdateTargeting(On.RoR2.EquipmentSlot.orig_Update orig, EquipmentSlot self)
        {
            // The game's update always runs, even when the slot holds other equipment or targeting
            // is off.
            orig(self);
            if (!UseTargeting || self.equipmentIndex != EquipmentDef.equipmentIndex)
            {
                return;
            }

            // The component is added once per slot object and reused, so the indicator is built
            // only on the first frame this equipment is held.
            TargetingControllerComponent targeting = self.GetComponent<TargetingControllerComponent>();
            if (!targeting)
            {
                targeting = self.gameObject.AddComponent<TargetingControllerComponent>();
                targeting.Indicator = new Indicator(self.gameObject, TargetingIndicatorPrefabBase);
            }
            // A new search is built every frame from the slot's current position, covering every
            // team that is an enemy of the holder's, nearest first.
            targeting.TargetFinder = new BullseyeSearch
            {
                teamMaskFilter = TeamMask.GetEnemyTeams(self.characterBody.teamComponent.teamIndex),
                searchOrigin = self.transform.position,
                sortMode = BullseyeSearch.SortMode.Distance
            };
            targeting.TargetFinder.RefreshCandidates();

            // The first result is the nearest hurtbox; when there is none, the target is cleared
            // and the indicator hidden.
            HurtBox target = targeting.TargetFinder.GetResults().FirstOrDefault();
            targeting.TargetObject = target ? target.healthComponent.gameObject : null;
            targeting.Indicator.targetTransform = target ? target.transform : null;
            // A HurtBox converts to bool, so the indicator is active only while a target exists.
            targeting.Indicator.active = target;
        }

        /// <summary>
        /// Keeps the per-slot state between frames; TargetObject is the object holding the target's
        /// health component, not the hurtbox itself.
        /// </summary>
        public class TargetingControllerComponent : MonoBehaviour
        {
            public GameObject TargetObject;
            public BullseyeSearch TargetFinder;
            public Indicator Indicator;
        }
    }
}
