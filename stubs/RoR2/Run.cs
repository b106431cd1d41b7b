// Stand-in for Risk of Rain 2's run: the run and its end, teams and levels, artifacts, stage settings, the
// director's spawns, the local user and profile with its achievements, and the interactables and equipment slot.
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2.Achievements;
using RoR2.ConVar;
using UnityEngine;

namespace RoR2
{
    public class Run : MonoBehaviour
    {
        public static Run instance;
        public static event Action<Run> onRunStartGlobal;
        public static event Action<Run, RunReport> onClientGameOverGlobal;

        public ulong seed;
        public int stageClearCount;
        public float difficultyCoefficient = 1f;

        // A run starts as it wakes: the corruption table is built the first time, its managers come up, the profile's achievements
        // install, and the start is announced.
        private void Awake()
        {
            instance = this;
            Items.ContagiousItemManager.Init();
            seed = (ulong)UnityEngine.Random.Range(0, int.MaxValue);
            TeamManager.instance = gameObject.AddComponent<TeamManager>();
            RunArtifactManager.instance = gameObject.AddComponent<RunArtifactManager>();
            DirectorCore.instance = gameObject.AddComponent<DirectorCore>();
            AchievementManager.Install();
            onRunStartGlobal?.Invoke(this);
        }

        public void BeginGameOver(GameEndingDef gameEndingDef)
        {
            RunReport report = new RunReport
            {
                gameEnding = gameEndingDef,
                playerInfos = PlayerCharacterMasterController.instances.Select(player => new RunReport.PlayerInfo { master = player.master }).ToArray()
            };
            onClientGameOverGlobal?.Invoke(this, report);
            AchievementManager.Uninstall();
        }
    }

    public class RunReport
    {
        public GameEndingDef gameEnding;
        public PlayerInfo[] playerInfos;

        public class PlayerInfo
        {
            public CharacterMaster master;
        }
    }

    public class TeamManager : MonoBehaviour
    {
        public static TeamManager instance;
        private readonly Dictionary<TeamIndex, ulong> experience = new Dictionary<TeamIndex, ulong>();

        // Each level costs 20 experience; every living body of a team that levels up raises the level-up event.
        public uint GetTeamLevel(TeamIndex teamIndex) => 1 + (uint)(GetTeamExperience(teamIndex) / 20);

        public ulong GetTeamExperience(TeamIndex teamIndex) => experience.TryGetValue(teamIndex, out ulong amount) ? amount : 0;

        public void GiveTeamExperience(TeamIndex teamIndex, ulong amount)
        {
            // Levels here grow by one for every 20 experience, but the game's own TeamManager uses
            // a curve in which each later level needs more experience than the one before.
            uint oldLevel = GetTeamLevel(teamIndex);
            experience[teamIndex] = GetTeamExperience(teamIndex) + amount;
            if (GetTeamLevel(teamIndex) > oldLevel)
            {
                foreach (CharacterBody body in CharacterBody.readOnlyInstancesList.Where(b => b.teamComponent.teamIndex == teamIndex && b.healthComponent.alive).ToArray())
                {
                    GlobalEventManager.onCharacterLevelUp?.Invoke(body);
                }
            }
        }
    }

    public struct TeamMask
    {
        private int mask;

        public static TeamMask GetEnemyTeams(TeamIndex teamIndex) => new TeamMask { mask = ~(1 << (int)teamIndex) & ~(1 << (int)TeamIndex.Neutral) };

        public bool HasTeam(TeamIndex teamIndex) => (mask & (1 << (int)teamIndex)) != 0;
    }

    public class RunArtifactManager : MonoBehaviour
    {
        public static RunArtifactManager instance;
        private readonly HashSet<ArtifactDef> enabled = new HashSet<ArtifactDef>();

        public bool IsArtifactEnabled(ArtifactDef artifactDef) => enabled.Contains(artifactDef);

        public void SetArtifactEnabledServer(ArtifactDef artifactDef, bool newEnabled)
        {
            if (newEnabled)
            {
                enabled.Add(artifactDef);
            }
            else
            {
                enabled.Remove(artifactDef);
            }
        }
    }

    public class Stage : MonoBehaviour
    {
        public static readonly BoolConVar stage1PodConVar = new BoolConVar { value = true };
    }

    public static class RoR2Application
    {
        public static readonly Xoroshiro128Plus rng = new Xoroshiro128Plus(0UL);
    }

    public class DirectorPlacementRule
    {
        public enum PlacementMode { Direct }

        public Transform spawnOnTarget;
        public PlacementMode placementMode;
        public float minDistance;
        public float maxDistance;
    }

    public class DirectorSpawnRequest
    {
        public SpawnCard spawnCard;
        public DirectorPlacementRule placementRule;
        public TeamIndex? teamIndexOverride;
        public bool ignoreTeamMemberLimit;
        public GameObject summonerBodyObject;
        public Action<SpawnCard.SpawnResult> onSpawnedServer;

        /// <summary>
        /// The rng argument is ignored here, whereas the game's request keeps it for placement.
        /// </summary>
        public DirectorSpawnRequest(SpawnCard spawnCard, DirectorPlacementRule placementRule, Xoroshiro128Plus rng)
        {
            this.spawnCard = spawnCard;
            this.placementRule = placementRule;
        }
    }

    public class DirectorCore : MonoBehaviour
    {
        public enum MonsterSpawnDistance { Close }

        public static DirectorCore instance;

        public static void GetMonsterSpawnDistance(MonsterSpawnDistance input, out float minimumDistance, out float maximumDistance)
        {
            minimumDistance = 3f;
            maximumDistance = 20f;
        }

        // Spawns the card beside the rule's target, at the rule's least distance, and tells the request what came of it.
        public GameObject TrySpawnObject(DirectorSpawnRequest directorSpawnRequest)
        {
            DirectorPlacementRule rule = directorSpawnRequest.placementRule;
            // The spawn is set straight along x from the target, and maxDistance and placementMode
            // are ignored, whereas the game's director picks a spot from its node graph within the
            // rule's distances.
            Vector3 position = rule.spawnOnTarget.position + new Vector3(rule.minDistance, 0f, 0f);
            SpawnCard.SpawnResult result = directorSpawnRequest.spawnCard.Spawn(position, Quaternion.identity, directorSpawnRequest);
            directorSpawnRequest.onSpawnedServer?.Invoke(result);
            return result.spawnedInstance;
        }
    }

    public abstract class SpawnCard : ScriptableObject
    {
        public struct SpawnResult
        {
            public GameObject spawnedInstance;
            public bool success;
        }

        internal abstract SpawnResult Spawn(Vector3 position, Quaternion rotation, DirectorSpawnRequest directorSpawnRequest);
    }

    public class MasterCopySpawnCard : SpawnCard
    {
        private CharacterMaster source;
        private bool copyItems;

        /// <summary>
        /// copyEquipment and onPreSpawnSetup are ignored here, whereas the game's card copies the
        /// equipment and runs the callback when asked.
        /// </summary>
        public static MasterCopySpawnCard FromMaster(CharacterMaster srcCharacterMaster, bool copyItems, bool copyEquipment, Action<CharacterMaster> onPreSpawnSetup = null) =>
            new MasterCopySpawnCard { source = srcCharacterMaster, copyItems = copyItems };

        internal override SpawnResult Spawn(Vector3 position, Quaternion rotation, DirectorSpawnRequest directorSpawnRequest)
        {
            CharacterMaster master = new GameObject(source.name + "(Copy)").AddComponent<CharacterMaster>();
            master.bodyPrefab = source.bodyPrefab;
            master.teamIndex = directorSpawnRequest.teamIndexOverride ?? source.teamIndex;
            if (copyItems)
            {
                master.inventory.CopyItemsFrom(source.inventory);
            }
            master.SpawnBody(position, rotation);
            return new SpawnResult { spawnedInstance = master.gameObject, success = true };
        }
    }

    public class AchievementDef
    {
        public string identifier;
        public string unlockableRewardIdentifier;
        public string nameToken;
        public string descriptionToken;
        public Type type;
    }

    // Installs each achievement the local profile has not yet earned while a run lasts.
    public static class AchievementManager
    {
        public static readonly List<AchievementDef> achievementDefs = new List<AchievementDef>();
        private static readonly List<BaseAchievement> installed = new List<BaseAchievement>();

        internal static void Install()
        {
            Uninstall();
            foreach (AchievementDef def in achievementDefs.Where(def => !UserProfile.local.HasUnlockable(def.unlockableRewardIdentifier)))
            {
                BaseAchievement achievement = (BaseAchievement)Activator.CreateInstance(def.type);
                achievement.achievementDef = def;
                installed.Add(achievement);
                achievement.OnInstall();
            }
        }

        internal static void Uninstall()
        {
            foreach (BaseAchievement achievement in installed)
            {
                achievement.OnUninstall();
            }
            installed.Clear();
        }
    }

    // The player at this machine: the first player of the run.
    public class LocalUser
    {
        public CharacterMaster cachedMaster => PlayerCharacterMasterController.instances.Count > 0 ? PlayerCharacterMasterController.instances[0].master : null;

        public CharacterBody cachedBody => cachedMaster ? cachedMaster.GetBody() : null;
    }

    public class UserProfile
    {
        public static readonly UserProfile local = new UserProfile();
        private readonly HashSet<string> unlocks = new HashSet<string>();

        public bool HasUnlockable(string unlockableName) => unlocks.Contains(unlockableName);

        public bool HasUnlockable(UnlockableDef unlockableDef) => HasUnlockable(unlockableDef.cachedName);

        internal void AddUnlock(string unlockableName) => unlocks.Add(unlockableName);
    }

    public class ChestBehavior : MonoBehaviour
    {
        public PickupIndex dropPickup = PickupIndex.none;
        public int dropCount = 1;
        public float tier1Chance = 0.8f, tier2Chance = 0.2f, tier3Chance = 0.01f;
        public Transform dropTransform;
        public float dropUpVelocityStrength = 20f;
        public float dropForwardVelocityStrength = 2f;

        private void Awake()
        {
            dropTransform = transform;
            Roll();
        }

        // Picks the next drop: a tier by the chest's chances, then an item of that tier.
        public void Roll()
        {
            float roll = UnityEngine.Random.Range(0f, tier1Chance + tier2Chance + tier3Chance);
            ItemTier tier = roll < tier1Chance ? ItemTier.Tier1 : roll < tier1Chance + tier2Chance ? ItemTier.Tier2 : ItemTier.Tier3;
            ItemDef[] items = ItemCatalog.allItemDefs.Where(item => item.tier == tier).ToArray();
            dropPickup = items.Length == 0 ? PickupIndex.none : PickupCatalog.FindPickupIndex(items[UnityEngine.Random.Range(0, items.Length)].itemIndex);
        }

        public void ItemDrop() => On.RoR2.ChestBehavior.InvokeItemDrop(this, self => self.ItemDropBody());

        private void ItemDropBody()
        {
            if (dropPickup == PickupIndex.none)
            {
                return;
            }
            for (int i = 0; i < dropCount; i++)
            {
                PickupDropletController.CreatePickupDroplet(dropPickup, dropTransform.position + Vector3.up * 1.5f, Vector3.up * dropUpVelocityStrength);
                Roll();
            }
            dropPickup = PickupIndex.none;
        }
    }

    public class PickupDropletController : MonoBehaviour
    {
        public static readonly List<PickupDropletController> instances = new List<PickupDropletController>();
        public PickupIndex pickupIndex;

        public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity)
        {
            GameObject droplet = new GameObject("PickupDroplet");
            droplet.transform.position = position;
            PickupDropletController controller = droplet.AddComponent<PickupDropletController>();
            controller.pickupIndex = pickupIndex;
            instances.Add(controller);
        }
    }

    public class BarrelInteraction : MonoBehaviour
    {
        public bool opened;

        public void OnInteractionBegin(Interactor activator) => On.RoR2.BarrelInteraction.InvokeOnInteractionBegin(this, activator, (self, a) => self.opened = true);
    }

    public class EquipmentSlot : MonoBehaviour
    {
        public static event Action<EquipmentSlot, EquipmentIndex> onServerEquipmentActivated;

        public CharacterBody characterBody;

        public Inventory inventory => characterBody.inventory;

        public EquipmentIndex equipmentIndex => inventory ? inventory.currentEquipmentIndex : EquipmentIndex.None;

        private void Awake() => characterBody = GetComponent<CharacterBody>();

        // The host runs this each frame.
        public void Update() => On.RoR2.EquipmentSlot.InvokeUpdate(this, self => { });

        // Fires the equipment held: when its action succeeds, the activation is announced.
        public bool ExecuteIfReady()
        {
            // No equipment charge or cooldown is checked here, whereas the game's slot fires only
            // when a charge is ready.
            EquipmentIndex index = equipmentIndex;
            EquipmentDef equipmentDef = EquipmentCatalog.GetEquipmentDef(index);
            if (equipmentDef == null || !PerformEquipmentAction(equipmentDef))
            {
                return false;
            }
            onServerEquipmentActivated?.Invoke(this, index);
            return true;
        }

        /// <summary>
        /// The fallback body returns false for every equipment, whereas the game's method performs
        /// that equipment's effect.
        /// </summary>
        private bool PerformEquipmentAction(EquipmentDef equipmentDef) => On.RoR2.EquipmentSlot.InvokePerformEquipmentAction(this, equipmentDef, (self, def) => false);
    }

    public class Indicator
    {
        public GameObject owner;
        public GameObject visualizerPrefab;
        public Transform targetTransform;
        public bool active;

        public Indicator(GameObject owner, GameObject visualizerPrefab)
        {
            this.owner = owner;
            this.visualizerPrefab = visualizerPrefab;
        }
    }

    public class BullseyeSearch
    {
        public enum SortMode { Distance }

        public TeamMask teamMaskFilter;
        public Vector3 searchOrigin;
        public SortMode sortMode;
        private HurtBox[] candidates = new HurtBox[0];

        public void RefreshCandidates()
        {
            candidates = CharacterBody.readOnlyInstancesList
                .Where(body => body.healthComponent.alive && teamMaskFilter.HasTeam(body.teamComponent.teamIndex))
                .OrderBy(body => Vector3.Distance(body.transform.position, searchOrigin))
                .Select(body => body.mainHurtBox).ToArray();
        }

        public IEnumerable<HurtBox> GetResults() => candidates;
    }
}

namespace RoR2.ConVar
{
    public class BoolConVar
    {
        public bool value;

        public void SetBool(bool newValue) => value = newValue;
    }
}

namespace RoR2.Achievements
{
    public abstract class BaseAchievement
    {
        public AchievementDef achievementDef;
        public readonly LocalUser localUser = new LocalUser();

        public virtual void OnInstall()
        {
        }

        public virtual void OnUninstall()
        {
        }

        // Unlocks the achievement's reward in the local profile.
        public void Grant() => UserProfile.local.AddUnlock(achievementDef.unlockableRewardIdentifier);
    }
}

namespace RoR2.Networking
{
    internal class Placeholder
    {
    }
}

namespace RoR2.UI
{
    internal class Placeholder
    {
    }
}
