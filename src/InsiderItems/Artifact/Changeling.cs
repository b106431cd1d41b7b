/*
 * Turns characters into a random other character each time they level up while the artifact is on.
 * On the server, the level-up handler builds a candidate list from the body catalog minus a fixed
 * exclusion list, sets the master's body prefab to a random pick and respawns it in place. The
 * first-stage drop pod is switched off for that respawn, and the new body gets six seconds of
 * immunity. A config entry decides whether player-team masters are included.
 */
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using BepInEx.Configuration;

namespace InsiderItems.Artifact
{
    class Changeling : ArtifactBase<Changeling>
    {
        public static ConfigEntry<bool> playerChange;

        public override string ArtifactName => "Artifact of the Changeling";

        public override string ArtifactLangTokenName => "ARTIFACT_OF_CHANGELING";

        public override string ArtifactDescription => "All entities suffer from the effects of the Changeling Soul. (can be configured)";

        public override Sprite ArtifactEnabledIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/spirit/artifacton.png");
        public override Sprite ArtifactDisabledIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/spirit/artifactoff.png");

        public override void Init(ConfigFile config)
        {
            // Config is bound before the hook is added, since the level-up handler reads
            // playerChange.Value.
            CreateConfig(config);
            CreateLang();
            CreateArtifact();
            Hooks();
        }

        private void CreateConfig(ConfigFile config)
        {
            playerChange = config.Bind<bool>("Artifact: " + ArtifactName, "Affect Players and Allies?", true, "Should this artifact affect players and their allies on levelling up?");
        }

        public override void Hooks()
        {
            GlobalEventManager.onCharacterLevelUp += GlobalEventManager_onCharacterLevelUp;
        }

        /// <summary>
        /// Body prefab names that are never picked as a new form; a name listed twice is harmless
        /// because the second Remove finds nothing left to take.
        /// </summary>
        private static string[] removes = new string[]
        {
            "AffixEarthHealerBody",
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

        private void GlobalEventManager_onCharacterLevelUp(CharacterBody body)
        {
            if (body != null && body.inventory != null && NetworkServer.active && ArtifactEnabled)
            {
                // When the option is off, only masters on the player team keep their body; every
                // other team is still changed.
                if (!playerChange.Value && body.master.teamIndex == TeamIndex.Player)
                {
                    return;
                }
                //picking new monster
                List<GameObject> bodyPrefabs = new List<GameObject>();
                // A fresh copy on each level-up, so removing exclusions never changes the
                // catalog's own collection.
                foreach (GameObject prefab in BodyCatalog.allBodyPrefabs)
                {
                    bodyPrefabs.Add(prefab);
                }
                foreach (string name in removes)
                {
                    bodyPrefabs.Remove(BodyCatalog.FindBodyPrefab(name));
                }
                // The int overload of Random.Range excludes the upper bound, so any index from 0
                // to Count - 1 can be picked.
                body.master.bodyPrefab = bodyPrefabs[UnityEngine.Random.Range(0, bodyPrefabs.Count)];
                Log.LogInfo("ChangelingSoul: changed into " + body.master.bodyPrefab.name);

                //functions
                bool stage1Pod = Stage.stage1PodConVar.value;
                // The pod setting is saved, cleared for the respawn and then restored, so changing
                // form does not drop the new body in a pod.
                Stage.stage1PodConVar.SetBool(false);
                // Position and rotation are read from the old body before Respawn replaces it; the
                // GetBody call on the next line then returns the new body.
                body.master.Respawn(body.master.GetBody().transform.position, body.master.GetBody().transform.rotation);
                body.master.GetBody().AddTimedBuff(RoR2Content.Buffs.Immune, 6);
                Stage.stage1PodConVar.SetBool(stage1Pod);
            }
        }
    }
}
