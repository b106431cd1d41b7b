/*
 * Gives a lunar item that turns its holder into a randomly chosen body each time it levels up. The
 * pick comes from every body prefab in the catalog minus a fixed exclusion list. The server swaps
 * the master's body prefab, respawns it in place without a drop pod, and makes it immune for a few
 * seconds. Extra stacks beyond the first also add a flat cooldown reduction through the stat hook.
 */
using System;

using RoR2;
using UnityEngine;

using R2API;
using System.Collections.Generic;
using UnityEngine.Networking;
using BepInEx.Configuration;

namespace InsiderItems.Items
{
    class ChangelingSoul : ItemBase<ChangelingSoul>
    {

        public override string ItemName => "Changeling Soul";

        public override string ItemLangTokenName => "SOUL";

        public override string ItemPickupDesc => "Become another entity when levelling up.";

        public override string ItemFullDescription => "Every time you <style=cIsUtility>level up</style>, become another entity <style=cStack>(-1 seconds to cooldowns per stack)</style>. The entity may be a <style=cIsUtility>survivor</style>, <style=cDeath>enemy</style>, or even a <style=cShrine>boss</style>.";

        public override string ItemLore => "Changing.\n\r\n\rEver changing.\n\r\n\rNever complete, always fractions.\n\r\n\rNothing is ever the same.\n\r\n\rReality is but an illusion to a Changeling.";

        public override ItemTier Tier => ItemTier.Lunar;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/spirit/soul.prefab");

        public override Sprite ItemIcon => Assets.resources. LoadAsset<Sprite>("Assets/Import/spirit/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };

        /// <summary>
        /// Body names that are never picked on level up. They are looked up by name in the body
        /// catalog and removed from the candidate list one by one.
        /// </summary>
        private static string[] removes = new string[] { "AffixEarthHealerBody",
                                                  "BirdsharkBody",
                                                  "ArtifactShellBody",
                                                  "AssassinBody",
                                                  "AltarSkeletonBody",
                                                  "BackupDroneBody",
                                                  "BackupDroneOldBody",
                                                  "BeetleCrystalBody",
                                                  "BeetleGuardAllyBody",
                                                  "BeetleGuardCrystalBody",
                                                  "BeetleWard",
                                                  "BrotherGlassBody",
                                                  "DeathProjectile",
                                                  "EmergencyDroneBody",
                                                  "Drone2Body",
                                                  "DroneCommanderBody",
                                                  "EmergencyDroneBody",
                                                  "ExplosivePotDestructibleBody",
                                                  "FusionCellDestructibleBody",
                                                  "GolemBodyInvincible",
                                                  "GravekeeperTrackingFireball",
                                                  "HaulerBody",
                                                  "LemurianBruiserBody",
                                                  "LunarWispTrackingBomb",
                                                  "MinorConstructAttachableBody",
                                                  "MinorConstructBody",
                                                  "MinorConstructOnKillBody",
                                                  "NullifierBody",
                                                  "OilBeetle",
                                                  "PaladinBody",
                                                  "ParentPodBody",
                                                  "Pot2Body",
                                                  "PotMobileBody",
                                                  "SMInfiniteTowerMaulingRockLarge",
                                                  "SMInfiniteTowerMaulingRockMedium",
                                                  "SMInfiniteTowerMaulingRockSmall",
                                                  "SMMaulingRockLarge",
                                                  "SMMaulingRockMedium",
                                                  "SMMaulingRockSmall",
                                                  "ScavSackProjectile",
                                                  "ShopkeeperBody",
                                                  "SpectatorBody",
                                                  "SpectatorSlowBody",
                                                  "SulfurPodBody",
                                                  "TimeCrystalBody",
                                                  "UrchinTurretBody",
                                                  "VagrantTrackingBomb",
                                                  "VoidBarnacleNoCastBody",
                                                  "VoidRaidCrabJointBody",
                                                  "VoidInfestorBody",
                                                  "VultureEggBody"
            };

        public override bool NaturalShader => true;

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

            // A single rule is enough because only one model is attached, and the struct fields
            // are set in place inside the array.
            ItemDisplayRule[] toReturn = new ItemDisplayRule[1];

            toReturn[0].ruleType = ItemDisplayRuleType.ParentedPrefab;
            toReturn[0].followerPrefab = ItemModel;
            // The model is parented to the child named "Head". It is scaled to 0.3 on every axis
            // and turned 180 degrees about Y.
            toReturn[0].childName = "Head";
            toReturn[0].localScale = new Vector3(.3f, .3f, .3f);
            toReturn[0].localAngles = new Vector3(0f, 180f, 0f);
            toReturn[0].localPos = new Vector3(0f, 0f, 0f);


            return new ItemDisplayRuleDict(toReturn);
        }

        public override void Hooks()
        {
            // The level-up handler does the transformation, while the stat hook adds the cooldown
            // reduction on every stat recalculation.
            GlobalEventManager.onCharacterLevelUp += GlobalEventManager_onCharacterLevelUp;
            RecalculateStatsAPI.GetStatCoefficients += SoulIncrease;
            
        }

        /// <summary>
        /// The first stack gives no reduction. Each further stack adds 1 to cooldownReductionAdd,
        /// so 3 stacks add 2.
        /// </summary>
        public static void SoulIncrease(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (body != null && body.inventory != null)
            {
                int itemcount = body.inventory.GetItemCount(instance.ItemDef);
                if (itemcount > 1)
                {
                    args.cooldownReductionAdd += (itemcount - 1);
                }
            }
        }

        /// <summary>
        /// Runs only on the server, and only when the body has an inventory holding at least one of
        /// this item.
        /// </summary>
        public static void GlobalEventManager_onCharacterLevelUp(CharacterBody body)
        {
            if (body != null && body.inventory != null && NetworkServer.active)
            {
                int itemcount = body.inventory.GetItemCount(instance.ItemDef);

                if (itemcount > 0)
                {
                    // A fresh candidate list is built on every level up from all catalog prefabs,
                    // so the exclusions are applied again each time.
                    List<GameObject> bodyList = new List<GameObject>();

                    foreach (var prefab in BodyCatalog.allBodyPrefabs)
                    {
                        bodyList.Add(prefab);
                    }

                    foreach (var remove in removes)
                    {
                        // Each excluded name is resolved to its prefab, and that prefab is removed
                        // from the list.
                        bodyList.Remove(BodyCatalog.FindBodyPrefab(remove));
                    }
                    // Random.Range with integer bounds excludes the upper bound, so any index from
                    // 0 to Count - 1 is picked with equal chance.
                    body.master.bodyPrefab = bodyList[UnityEngine.Random.Range(0, bodyList.Count)];
                    Log.LogInfo("ChangelingSoul: changed into " + body.master.bodyPrefab.name);
                    // The stage-1 pod setting is saved and then turned off, so the respawn below
                    // does not drop the new body in a pod. It is put back to its saved value once
                    // the respawn is done.
                    bool stage1Pod = Stage.stage1PodConVar.value;
                    Stage.stage1PodConVar.SetBool(false);
                    // The position and rotation arguments are read from the current body before
                    // Respawn replaces it, so the new body appears where the old one stood.
                    body.master.Respawn(body.master.GetBody().transform.position, body.master.GetBody().transform.rotation);
                    // GetBody now returns the newly spawned body, and that body gets 6 seconds of
                    // immunity.
                    body.master.GetBody().AddTimedBuff(RoR2Content.Buffs.Immune, 6f);
                    Stage.stage1PodConVar.SetBool(stage1Pod);
                }
            }
        }

    }
}
