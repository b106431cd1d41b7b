/*
 * Artifact that, from stage 3 on, may turn some of a player's items into dust when they receive an
 * item. The hook runs before the original GiveItem. On a successful roll it finds the player
 * master that owns the receiving inventory and, once per stage past the second, picks an owned
 * tiered item by shuffling the acquisition order. It removes one stack of that item and gives one
 * dust, with a notification if the config allows it.
 */
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using BepInEx.Configuration;

namespace InsiderItems.Artifact
{
    class Dissolution : ArtifactBase<Dissolution>
    {
        public static ConfigEntry<bool> Notif;

        public override string ArtifactName => "Artifact of Dissolution";

        public override string ArtifactLangTokenName => "ARTIFACT_OF_DISSOLUTION";

        public override string ArtifactDescription => "Items have a chance to remove another item when picked up, starting at stage 3. Items taken and chance to take is increased each stage onward.";

        public override Sprite ArtifactEnabledIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/Dissolution/dissolution.png");
        public override Sprite ArtifactDisabledIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/Dissolution/dissolution2.png");

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateArtifact();
            Hooks();
        }

        private void CreateConfig(ConfigFile config)
        {
            Notif = config.Bind<bool>("Artifact: " + ArtifactName, "Notification for Dusted items?", true, "Should each item that becomes dust show up as a notification?");
        }

        public override void Hooks()
        {
            On.RoR2.Inventory.GiveItem_ItemIndex_int += GiveItem;
        }

        private void GiveItem(On.RoR2.Inventory.orig_GiveItem_ItemIndex_int orig, Inventory self, ItemIndex index, int count)
        {
            // stageClearCount counts finished stages, so the first stage is 1 here.
            int stage = Run.instance.stageClearCount + 1;
            // The chance grows by 10 points per stage: stage 3 is 20%, stage 5 is 40%, and from
            // stage 11 on it is at least 100%. Tierless items being given never trigger it.
            if (NetworkServer.active && ArtifactEnabled && stage >= 3 && Util.CheckRoll(20 + ((stage - 3) * 10)) && (ItemCatalog.GetItemDef(index).tier != ItemTier.NoTier))
            {
                // Only inventories owned by a player master are affected; any other inventory goes
                // straight to the original call.
                foreach (PlayerCharacterMasterController playerCharacterMasterController in PlayerCharacterMasterController.instances)
                {
                    if (playerCharacterMasterController.master && playerCharacterMasterController.master.inventory == self)
                    {
                        CharacterMaster master = playerCharacterMasterController.master;

                        // stage - 2 items are dusted: 1 on stage 3, 3 on stage 5.
                        for (int i = 0; i < (stage-2); i++)
                        {
                            // Copied so the shuffle doesn't reorder the inventory's own list.
                            List<ItemIndex> itemAcquisitionOrder = new List<ItemIndex>(self.itemAcquisitionOrder);
                            ItemIndex itemIndex = ItemIndex.None;
                            // The RNG is rebuilt from the run seed and stage on every pass, so an
                            // unchanged acquisition order gets the same shuffle; an item that
                            // still has stacks after removal stays in the order and can be chosen
                            // again.
                            Util.ShuffleList(itemAcquisitionOrder, new Xoroshiro128Plus(unchecked(Run.instance.seed ^ ((ulong)(uint)Run.instance.stageClearCount))));
                            foreach (ItemIndex ownedIndex in itemAcquisitionOrder)
                            {
                                // Dust itself is never chosen.
                                if (ownedIndex != Items.DissolutionDust.instance.ItemDef.itemIndex)
                                {
                                    ItemDef itemDef = ItemCatalog.GetItemDef(ownedIndex);
                                    if (itemDef && itemDef.tier != ItemTier.NoTier)
                                    {
                                        itemIndex = ownedIndex;
                                        break;
                                    }
                                }
                            }
                            // Stays None when nothing qualifies, such as an inventory holding only
                            // dust or tierless items, and that pass then changes nothing.
                            if (itemIndex != ItemIndex.None)
                            {
                                var dust = Items.DissolutionDust.instance.ItemDef;
                                self.RemoveItem(itemIndex);
                                self.GiveItem(dust);
                                if (Notif.Value)
                                {
                                    CharacterMasterNotificationQueue.PushItemTransformNotification(master, itemIndex, dust.itemIndex, CharacterMasterNotificationQueue.TransformationType.Default);
                                }
                            }
                        }
                    }
                }
            }
            // Called last, so the incoming stack is not yet in the inventory and can't be dusted
            // by its own pickup, though older stacks of the same item can.
            orig(self, index, count);
        }
    }
}
