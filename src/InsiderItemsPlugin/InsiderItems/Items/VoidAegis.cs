/*
 * Implements a void item that permanently raises its holder's maximum shield on every kill. A
 * global death listener finds the credited killer's body. If that body carries the item, the
 * listener adds the configured shield times the stack count to the body's base maximum shield,
 * then recalculates stats. The item takes the place of Aegis.
 */
using BepInEx.Configuration;
using InsiderItems.Buffs;
using R2API;
using RoR2;
using RoR2.Orbs;
using R2API.Utils;
using UnityEngine.Networking;
using UnityEngine;

namespace InsiderItems.Items
{
    class VoidAegis : ItemBase<VoidAegis>
    {
        public override string ItemName => "Kenos Vi";

        public override string ItemLangTokenName => "VOIDAEGIS";

        public override string ItemPickupDesc => "Killing enemies grants shield. <style=cIsVoid>Corrupts all Aegis</style>.";

        public override string ItemFullDescription => "After killing an enemy, gain <style=cIsUtility>+1 shield</style> <style=cStack>(+1 per stack)</style>. <style=cIsVoid>Corrupts all Aegis</style>.";

        public override string ItemLore => "\"Hey, Cap'n, we found this old wooden shield planet-side. You think we shou' trash it?\"" +
                "\n\r\n\rHe shakes his head.\n\r\n\r\"Whatever you say Cap'n. We'll put it down ther' in the storage facility for you.\"";

        public override ItemTier Tier => ItemTier.VoidTier3;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/voidaegis/kenos.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/voidaegis_icon/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing };

        public override bool IsVoid => true;

        public override ItemDef VoidReplacementDef { get => RoR2Content.Items.BarrierOnOverHeal; }

        private ConfigEntry<int> boost;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            // This is the flat shield added per kill for each stack. The default is 1.
            boost = config.Bind<int>("Item: " + ItemName, "Shield Gain", 1, "How much shield should be given on kill?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
            GlobalEventManager.onCharacterDeathGlobal += OnGlobalDeath;
        }

        public void OnGlobalDeath(DamageReport info)
        {
            // The killer's body is null for deaths that credit no attacker, and the check below
            // skips those.
            CharacterBody attackerBody = info.attackerBody;

            if (attackerBody != null && attackerBody.inventory != null)
            {
                int itemCount = attackerBody.inventory.GetItemCount(VoidAegis.instance.ItemDef);

                if (itemCount > 0)
                {
                    // The bonus goes into baseMaxShield, so it builds up for as long as this body
                    // lives. With 2 stacks and the default of 1, each kill adds 2, and 10 kills
                    // add 20.
                    attackerBody.baseMaxShield += boost.Value * itemCount;
                    // RecalculateStats is needed so the raised base shows up in the body's live
                    // maximum shield right away, not only at the next recalculation.
                    attackerBody.RecalculateStats();
                }
            }
        }
    }
}
