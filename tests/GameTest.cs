/*
 * Gives the combat tests a shared game: one plugin for the whole test process, a cleared profile
 * and a new run for each test, and helpers to spawn bodies, deal hits, read buff timers, act as a
 * client and change a config value for one call. Test parallelization is turned off for the
 * assembly because these helpers change static state, such as NetworkServer.active, the local
 * profile's unlocks and config entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using InsiderItems;
using RoR2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InsiderItems.Tests
{
    // Loads the plugin once, as the example does, after writing a user's .cfg; each test then gets a profile with
    // nothing unlocked and a new run, and leaves no body or player behind.
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Set once by the static constructor and shared by every test.
        /// </summary>
        protected static readonly InsiderItemsPlugin Plugin;

        protected static ConfigFile Config => Plugin.Config;

        static GameTest()
        {
            // A new GUID folder for each process keeps one run's config apart from another's. The
            // current directory moves into it, and the .cfg is written before the plugin component
            // is added, so the file is on disk when the plugin starts.
            string folder = Path.Combine(Path.GetTempPath(), "InsiderItems.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(folder, "BepInEx", "config"));
            Directory.SetCurrentDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "BepInEx", "config", InsiderItemsPlugin.PluginGUID + ".cfg"),
                "[Item: Cheese Wheel]\nBuff Time = 5\n[Item: Charged Bullet Accelerator]\nChance = 100\n" +
                "[Item: Grilled Ham]\nChance = 100\n[Item: Defunct Snake Repellent]\nChance = 100\n[Item: Employee Badge]\nChance = 100\n" +
                "[Item: Ommoran Chunk]\nDamage Increase = five\n");
            Plugin = new GameObject("BepInEx").AddComponent<InsiderItemsPlugin>();
        }

        /// <summary>
        /// The profile's unlock set is private, so it is cleared by reflection. This must happen
        /// before the Run is added, because Run.Awake installs achievements for whatever the
        /// profile has not unlocked.
        /// </summary>
        protected GameTest()
        {
            ((HashSet<string>)typeof(UserProfile).GetField("unlocks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UserProfile.local)).Clear();
            new GameObject("Run").AddComponent<Run>();
        }

        public void Dispose()
        {
            // Only bodies and player objects are destroyed. The Run stays, and the next test's
            // constructor replaces Run.instance.
            foreach (CharacterBody body in CharacterBody.readOnlyInstancesList.ToArray())
            {
                UnityEngine.Object.Destroy(body.gameObject);
            }
            foreach (PlayerCharacterMasterController player in PlayerCharacterMasterController.instances.ToArray())
            {
                UnityEngine.Object.Destroy(player.gameObject);
            }
        }

        protected static CharacterBody Spawn(TeamIndex team, string bodyName = "CommandoBody", float x = 0f)
        {
            CharacterMaster master = new GameObject(bodyName + "Master").AddComponent<CharacterMaster>();
            master.teamIndex = team;
            master.bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
            // Player masters also get a PlayerCharacterMasterController; monsters spawn without
            // one. With the default x values, a player at 0 and a monster at 2 stand 2 units
            // apart.
            if (team == TeamIndex.Player)
            {
                master.gameObject.AddComponent<PlayerCharacterMasterController>();
            }
            return master.SpawnBody(new Vector3(x, 0f, 0f), Quaternion.identity);
        }

        protected static CharacterBody Player(params ItemDef[] items)
        {
            CharacterBody body = Spawn(TeamIndex.Player);
            foreach (ItemDef item in items)
            {
                body.inventory.GiveItem(item);
            }
            return body;
        }

        protected static CharacterBody Holding(string equipment, params ItemDef[] items)
        {
            CharacterBody player = Player(items);
            player.inventory.SetEquipmentIndex(EquipmentCatalog.allEquipmentDefs.Single(def => def.name == "INSIDER_EQUIPMENT_" + equipment).equipmentIndex);
            return player;
        }

        protected static CharacterBody Monster(string bodyName = "GolemBody", float x = 2f) => Spawn(TeamIndex.Monster, bodyName, x);

        // An attack as the game deals it.
        protected static DamageInfo Hit(CharacterBody attacker, CharacterBody victim, float damage, bool crit = false)
        {
            // The hit is placed at the victim. Damage is applied first, and only then are
            // OnHitEnemy and OnHitAll called, so on-hit effects see the health left after the hit.
            DamageInfo info = new DamageInfo { attacker = attacker.gameObject, damage = damage, crit = crit, position = victim.transform.position };
            victim.healthComponent.TakeDamage(info);
            GlobalEventManager.instance.OnHitEnemy(info, victim.gameObject);
            GlobalEventManager.instance.OnHitAll(info, victim.gameObject);
            return info;
        }

        /// <summary>
        /// Single throws unless the body has exactly one timed entry of that buff.
        /// </summary>
        protected static float TimeOf(CharacterBody body, BuffDef buff) => body.timedBuffs.Single(timed => timed.buffDef == buff).timer;

        // Runs a call on a client that is not the host.
        protected static void AsClient(Action action)
        {
            // The finally block sets the host flag back even if the action throws, so later tests
            // still run as host.
            UnityEngine.Networking.NetworkServer.active = false;
            try
            {
                action();
            }
            finally
            {
                UnityEngine.Networking.NetworkServer.active = true;
            }
        }

        // Sets a config value for the length of one call.
        protected static void With<T>(string section, string key, T value, Action action)
        {
            // Bind returns the entry already bound under this section and key, so value acts only
            // as its default here. The current value is saved and then restored in the finally
            // block.
            ConfigEntry<T> entry = Config.Bind(section, key, value, "");
            T old = entry.Value;
            entry.Value = value;
            try
            {
                action();
            }
            finally
            {
                entry.Value = old;
            }
        }
    }
}
