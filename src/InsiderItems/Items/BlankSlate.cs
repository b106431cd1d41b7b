/*
 * Defines a void common-tier item that grants a flat amount of barrier whenever its holder hits an
 * enemy. CreateConfig binds the base amount, and Hooks wraps GlobalEventManager.OnHitEnemy with
 * TempBarrier. TempBarrier first lets the game's own on-hit logic run. Then, on the server only,
 * it looks up the attacker's stack count and adds barrier to the attacker's HealthComponent.
 */
using BepInEx.Configuration;
using R2API;
using R2API.Utils;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Items
{
    class BlankSlate : ItemBase<BlankSlate>
    {
        public override string ItemName => "Blank Slate";

        public override string ItemLangTokenName => "SLATE";

        public override string ItemPickupDesc => "Gain barrier by hitting enemies. <style=cIsVoid>Corrupts all Topaz Brooches</style>.";

        public override string ItemFullDescription => "Hitting enemies gives <style=cIsUtility>+3 barrier</style> <style=cStack>(+1 per stack)</style>. " +
            "<style=cIsVoid>Corrupts all Topaz Brooches</style>.";


        public override string ItemLore => "\"What one takes from another may be great,\n\r\n\r" +
            "however, one may take small bits forever,\n\r\n\r" +
            "until a whole is complete.\" - ???, UES Contact Light";

        public override ItemTier Tier => ItemTier.VoidTier1;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/slate/slate.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/slate/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };

        public override bool IsVoid => true;
        public override ItemDef VoidReplacementDef => RoR2Content.Items.BarrierOnKill;

        /// <summary>
        /// Base barrier for a single stack. Each further stack adds a fixed 1, whatever this value
        /// is set to.
        /// </summary>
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
            boost = config.Bind<int>("Item: " + ItemName, "Barrier Gain", 3, "How much barrier should be given on hit?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();

        }

        public override void Hooks()
        {            
            On.RoR2.GlobalEventManager.OnHitEnemy += TempBarrier;
        }

        public void TempBarrier(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, UnityEngine.GameObject victim)
        {
            // Runs the original hit handling before anything else, so every other on-hit effect
            // still happens even when this method returns early.
            orig.Invoke(self, info, victim); 
            // Barrier is granted only where NetworkServer is active. Clients and hits with no
            // attacker stop here, after the original handler has run.
            if (!NetworkServer.active || info.attacker == null)
            {
                return;
            }
            // Both sides must be characters, so hits on objects without a CharacterBody grant
            // nothing.
            if (info.attacker.GetComponent<CharacterBody>() && victim.GetComponent<CharacterBody>())
            {
                CharacterBody attacker = info.attacker.GetComponent<CharacterBody>();
                if (attacker.inventory == null)
                {
                    return;
                }
                int amt = attacker.inventory.GetItemCount(BlankSlate.instance.ItemDef);
                if (amt > 0)
                {
                    if (attacker.GetComponent<HealthComponent>())
                    {
                        // With the default 3, one stack gives 3 barrier and three stacks give 3 +
                        // 2 = 5.
                        attacker.GetComponent<HealthComponent>().AddBarrier(boost.Value + (amt - 1));
                    }
                }
            }
        }
    }
}
