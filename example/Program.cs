// Plays BepInEx and the game: loads the plugin through Awake, prints what it registered, then plays one hit
// by a player holding the items named on the command line (by name, e.g. "Charged Bullet Accelerator") on a monster.
using System;
using System.Linq;
using InsiderItems;
using RoR2;
using UnityEngine;

// The component is kept so that its Config path can be printed below.
var plugin = new GameObject("BepInEx").AddComponent<InsiderItemsPlugin>();

Console.WriteLine("Items:");
// Only names with the INSIDER_ prefix that ItemBase gives each item are listed, so the game's own
// items are left out.
foreach (ItemDef item in ItemCatalog.allItemDefs.Where(item => item.name.StartsWith("INSIDER_")))
{
    // Display names are padded to 28 characters so that the tiers line up in a column.
    Console.WriteLine($"  {Language.GetString(item.nameToken),-28} {item.tier}");
}
// Equipment and artifacts are not filtered by prefix, so every def in those catalogs is printed.
Console.WriteLine("Equipment: " + string.Join(", ", EquipmentCatalog.allEquipmentDefs.Select(def => Language.GetString(def.nameToken))));
// Buffs are translated by their def name, because BuffBase registers the display text under
// Def.name and gives no name token.
Console.WriteLine("Buffs: " + string.Join(", ", BuffCatalog.buffDefsList.Where(def => def.name.StartsWith("INSIDER_")).Select(def => Language.GetString(def.name))));
Console.WriteLine("Artifacts: " + string.Join(", ", ArtifactCatalog.artifactDefsList.Select(def => Language.GetString(def.nameToken))));
Console.WriteLine("Config: " + plugin.Config.ConfigFilePath);

// With no arguments, the program stops after the listing and spawns no bodies.
if (args.Length == 0)
{
    return;
}
new GameObject("Run").AddComponent<Run>();
CharacterBody player = Spawn("CommandoBody", TeamIndex.Player, Vector3.zero);
CharacterBody monster = Spawn("GolemBody", TeamIndex.Monster, new Vector3(5f, 0f, 0f));
foreach (string name in args)
{
    // Matching uses the translated name and ignores case, so "charged bullet accelerator" also
    // matches; if two items share a name, the first in the catalog wins.
    ItemDef item = ItemCatalog.allItemDefs.FirstOrDefault(def => string.Equals(Language.GetString(def.nameToken), name, StringComparison.OrdinalIgnoreCase));
    Console.WriteLine(item ? $"Player gets {name}" : $"No item is named {name}");
    if (item)
    {
        player.inventory.GiveItem(item);
    }
}

// The hit always crits and deals the player's damage stat, so crit-only on-hit effects always
// fire.
var hit = new DamageInfo { attacker = player.gameObject, damage = player.damage, crit = true, position = monster.transform.position };
monster.healthComponent.TakeDamage(hit);
// The damage is taken first, so the hit hooks see the monster's health after it.
GlobalEventManager.instance.OnHitEnemy(hit, monster.gameObject);
GlobalEventManager.instance.OnHitAll(hit, monster.gameObject);
Print("Player", player);
Print("Monster", monster);

static CharacterBody Spawn(string bodyName, TeamIndex team, Vector3 position)
{
    var master = new GameObject(bodyName + "Master").AddComponent<CharacterMaster>();
    master.teamIndex = team;
    master.bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
    if (team == TeamIndex.Player)
    {
        // Only the player's master gets a PlayerCharacterMasterController; the monster's master
        // has none.
        master.gameObject.AddComponent<PlayerCharacterMasterController>();
    }
    return master.SpawnBody(position, Quaternion.identity);
}

static void Print(string who, CharacterBody body)
{
    var health = body.healthComponent;
    var buffs = BuffCatalog.buffDefsList.Where(body.HasBuff).Select(def => $"{Language.GetString(def.name)} x{body.GetBuffCount(def)}");
    // A body without a DotController prints an empty list rather than failing.
    var dots = DotController.FindDotController(body.gameObject)?.dotStackList.Select(dot => dot.dotIndex.ToString()) ?? Enumerable.Empty<string>();
    Console.WriteLine($"{who}: health {health.health:0.#}/{health.fullHealth:0.#}, barrier {health.barrier:0.#}, buffs [{string.Join(", ", buffs)}], dots [{string.Join(", ", dots)}]");
}
