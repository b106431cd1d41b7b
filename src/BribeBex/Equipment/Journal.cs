/*
 * An equipment item that, when used, gives the player team experience scaled by the team's current
 * level. Init sets up config (empty here), language tokens, the equipment definition and the
 * hooks, in that order. ActivateEquipment reports success only after experience has been granted
 * on the server.
 */
using BepInEx.Configuration;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using InsiderItems;
using System;
using R2API;

namespace InsiderItems.Equipment
{
    class Journal : EquipmentBase
    {
        public override string EquipmentName => "Lost Journal";

        public override string EquipmentLangTokenName => "JOURNAL";

        public override string EquipmentPickupDesc => "Gain experience.";

        public override string EquipmentFullDescription => "On use, all team members gain <style=cIsUtility>experience</style>. <style=cStack>Experience gained is respective to level.</style>";
        public override string EquipmentLore => "Dear Journal,\r\n\r\nToday, me and my crew got lost on Petrichor. We don't know what to do.\r\nWe are lost.\r\nWe are running out of food and water.\r\nIf you find this, learn from our mistakes.\r\n\r\nGood night, Journal.";

        public override GameObject EquipmentModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/journal/journal.prefab");
        public override Sprite EquipmentIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/journal_icon/finish.png");

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateEquipment();
            Hooks();
        }

        protected override void CreateConfig(ConfigFile config)
        {
        }
        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            // The rule set is empty, so no placement on character models is defined for this
            // equipment.
            return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
        }

        protected override bool ActivateEquipment(EquipmentSlot slot)
        {
            // Experience is granted only where the network server is active; any other caller
            // falls through to false.
            if (NetworkServer.active)
            {
                // The slot's current equipment must be this Journal before anything happens.
                if (slot.equipmentIndex == EquipmentDef.equipmentIndex)
                {
                    // The amount is 35 per team level, so a level-5 team gains 35 × 5 = 175
                    // experience; the ul suffix makes the product an unsigned long.
                    TeamManager.instance.GiveTeamExperience(TeamIndex.Player, 35ul * TeamManager.instance.GetTeamLevel(TeamIndex.Player));
                    return true;
                }
            }
            return false;
        }
    }
}
