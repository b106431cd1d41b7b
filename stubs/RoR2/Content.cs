// Stand-in for Risk of Rain 2's content: the defs of items, equipment, buffs, artifacts, unlockables and endings,
// their catalogs with the vanilla entries the plugin names, item corruption pairs, and the Language table.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoR2
{
    public enum ItemTier { Tier1, Tier2, Tier3, Lunar, Boss, NoTier, VoidTier1, VoidTier2, VoidTier3 }

    public enum ItemTag { Damage, Healing, Utility }

    public enum ItemIndex { None = -1 }

    public enum EquipmentIndex { None = -1 }

    public enum BuffIndex { None = -1 }

    public enum ArtifactIndex { None = -1 }

    public enum ItemDisplayRuleType { ParentedPrefab }

    public struct ItemDisplayRule
    {
        public ItemDisplayRuleType ruleType;
        public GameObject followerPrefab;
        public string childName;
        public Vector3 localPos;
        public Vector3 localAngles;
        public Vector3 localScale;
    }

    public class ItemDef : ScriptableObject
    {
        public ItemIndex itemIndex = ItemIndex.None;
        public string nameToken;
        public string pickupToken;
        public string descriptionToken;
        public string loreToken;
        public ItemTier deprecatedTier;
        /// <summary>
        /// Reads deprecatedTier only; the game's ItemDef takes its tier from its item tier def when
        /// one is set.
        /// </summary>
        public ItemTier tier => deprecatedTier;
        public ItemTag[] tags;
        public bool hidden;
        public GameObject pickupModelPrefab;
        public Sprite pickupIconSprite;
        public UnlockableDef unlockableDef;

        public struct Pair
        {
            public ItemDef itemDef1;
            public ItemDef itemDef2;
        }
    }

    public class EquipmentDef : ScriptableObject
    {
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
        public string nameToken;
        public string pickupToken;
        public string descriptionToken;
        public string loreToken;
        public GameObject pickupModelPrefab;
        public Sprite pickupIconSprite;
        public float cooldown;
        public bool canDrop;
    }

    public class BuffDef : ScriptableObject
    {
        public BuffIndex buffIndex = BuffIndex.None;
        public bool canStack;
        public Sprite iconSprite;
    }

    public class ArtifactDef : ScriptableObject
    {
        public ArtifactIndex artifactIndex = ArtifactIndex.None;
        public string cachedName;
        public string nameToken;
        public string descriptionToken;
        public Sprite smallIconSelectedSprite;
        public Sprite smallIconDeselectedSprite;
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
        public string nameToken;
        public Sprite achievementIcon;
        public Func<string> getHowToUnlockString;
    }

    public class GameEndingDef : ScriptableObject
    {
    }

    public class ItemRelationshipType : ScriptableObject
    {
    }

    public static class ItemCatalog
    {
        private static readonly List<ItemDef> itemDefs = new List<ItemDef>();

        public static readonly Dictionary<ItemRelationshipType, ItemDef.Pair[]> itemRelationships = new Dictionary<ItemRelationshipType, ItemDef.Pair[]>
        {
            [DLC1Content.ItemRelationshipTypes.ContagiousItem] = new ItemDef.Pair[0]
        };

        public static IEnumerable<ItemDef> allItemDefs => itemDefs;

        public static ItemDef GetItemDef(ItemIndex itemIndex) => itemIndex >= 0 && (int)itemIndex < itemDefs.Count ? itemDefs[(int)itemIndex] : null;

        internal static ItemDef Register(ItemDef itemDef)
        {
            itemDef.itemIndex = (ItemIndex)itemDefs.Count;
            itemDefs.Add(itemDef);
            return itemDef;
        }
    }

    public static class EquipmentCatalog
    {
        private static readonly List<EquipmentDef> equipmentDefs = new List<EquipmentDef>();

        public static IEnumerable<EquipmentDef> allEquipmentDefs => equipmentDefs;

        public static EquipmentDef GetEquipmentDef(EquipmentIndex equipmentIndex) => equipmentIndex >= 0 && (int)equipmentIndex < equipmentDefs.Count ? equipmentDefs[(int)equipmentIndex] : null;

        internal static void Register(EquipmentDef equipmentDef)
        {
            equipmentDef.equipmentIndex = (EquipmentIndex)equipmentDefs.Count;
            equipmentDefs.Add(equipmentDef);
        }
    }

    public static class BuffCatalog
    {
        private static readonly List<BuffDef> buffDefs = new List<BuffDef>();

        public static IEnumerable<BuffDef> buffDefsList => buffDefs;

        internal static BuffDef Register(BuffDef buffDef)
        {
            buffDef.buffIndex = (BuffIndex)buffDefs.Count;
            buffDefs.Add(buffDef);
            return buffDef;
        }
    }

    public static class ArtifactCatalog
    {
        private static readonly List<ArtifactDef> artifactDefs = new List<ArtifactDef>();

        public static IEnumerable<ArtifactDef> artifactDefsList => artifactDefs;

        internal static void Register(ArtifactDef artifactDef)
        {
            artifactDef.artifactIndex = (ArtifactIndex)artifactDefs.Count;
            artifactDefs.Add(artifactDef);
        }
    }

    public static class RoR2Content
    {
        public static class Items
        {
            /// <summary>
            /// Each def gets its index in the order these fields are created, so indices depend on
            /// the order of first access, unlike the game, where the catalog assigns indices when
            /// it initializes.
            /// </summary>
            public static readonly ItemDef Clover = Item("Clover", ItemTier.Tier3);
            public static readonly ItemDef Behemoth = Item("Behemoth", ItemTier.Tier3);
            public static readonly ItemDef BarrierOnOverHeal = Item("BarrierOnOverHeal", ItemTier.Tier3);
            public static readonly ItemDef Feather = Item("Feather", ItemTier.Tier2);
            public static readonly ItemDef Seed = Item("Seed", ItemTier.Tier2);
            public static readonly ItemDef BarrierOnKill = Item("BarrierOnKill", ItemTier.Tier1);
            public static readonly ItemDef ScrapWhite = Item("ScrapWhite", ItemTier.Tier1);
            public static readonly ItemDef ScrapGreen = Item("ScrapGreen", ItemTier.Tier2);
            public static readonly ItemDef ScrapRed = Item("ScrapRed", ItemTier.Tier3);

            private static ItemDef Item(string name, ItemTier tier) => ItemCatalog.Register(new ItemDef { name = name, nameToken = "ITEM_" + name.ToUpperInvariant() + "_NAME", deprecatedTier = tier });
        }

        public static class Buffs
        {
            public static readonly BuffDef ArmorBoost = Buff("ArmorBoost");
            public static readonly BuffDef SmallArmorBoost = Buff("SmallArmorBoost");
            public static readonly BuffDef Cloak = Buff("Cloak");
            public static readonly BuffDef Immune = Buff("Immune");
            public static readonly BuffDef WarCryBuff = Buff("WarCryBuff");
            public static readonly BuffDef Slow60 = Buff("Slow60");

            private static BuffDef Buff(string name) => BuffCatalog.Register(new BuffDef { name = name });
        }

        public static class GameEndings
        {
            public static readonly GameEndingDef MainEnding = new GameEndingDef { name = "MainEnding" };
        }
    }

    public static class DLC1Content
    {
        public static class ItemRelationshipTypes
        {
            public static readonly ItemRelationshipType ContagiousItem = new ItemRelationshipType { name = "ContagiousItem" };
        }
    }

    public static class Language
    {
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static string GetString(string token) => token != null && strings.TryGetValue(token, out string text) ? text : token;

        public static string GetStringFormatted(string token, params object[] args) => string.Format(GetString(token), args);
    }

    public struct PickupIndex
    {
        public readonly int value;

        public PickupIndex(int value)
        {
            this.value = value;
        }

        public static readonly PickupIndex none = new PickupIndex(-1);

        public static bool operator ==(PickupIndex a, PickupIndex b) => a.value == b.value;
        public static bool operator !=(PickupIndex a, PickupIndex b) => a.value != b.value;
    }

    public static class PickupCatalog
    {
        /// <summary>
        /// The pickup index is the item index unchanged; in the game, pickups of every kind share
        /// one index space, so an item's pickup index generally differs from its item index.
        /// </summary>
        public static PickupIndex FindPickupIndex(ItemIndex itemIndex) => new PickupIndex((int)itemIndex);
    }
}

namespace RoR2.ContentManagement
{
    internal class Placeholder
    {
    }
}

namespace RoR2.Items
{
    // The game builds its corruption table once, when its catalogs are ready after the plugins have loaded: here as the first run wakes.
    public static class ContagiousItemManager
    {
        internal static ItemDef.Pair[] transformations = new ItemDef.Pair[0];
        private static bool initialized;

        internal static void Init()
        {
            if (!initialized)
            {
                initialized = true;
                On.RoR2.Items.ContagiousItemManager.InvokeInit(() => transformations = ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem]);
            }
        }
    }
}
