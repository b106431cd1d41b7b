// Stand-in for R2API: language tokens, custom items and equipment, stat hooks, prefab clones, unlockables, content additions.
using System;
using RoR2;
using RoR2.Achievements;
using UnityEngine;

namespace R2API
{
    public static class LanguageAPI
    {
        public static void Add(string key, string value) => Language.strings[key] = value;
    }

    public class ItemDisplayRuleDict
    {
        /// <summary>
        /// Only default rules are kept in this stub; R2API's dictionary also holds rules for each
        /// character model.
        /// </summary>
        public ItemDisplayRuleDict(params ItemDisplayRule[] defaultRules)
        {
            DefaultRules = defaultRules;
        }

        public ItemDisplayRule[] DefaultRules { get; }
    }

    public class CustomItem
    {
        public CustomItem(ItemDef itemDef, ItemDisplayRuleDict itemDisplayRules)
        {
            ItemDef = itemDef;
            ItemDisplayRules = itemDisplayRules;
        }

        public ItemDef ItemDef { get; }
        public ItemDisplayRuleDict ItemDisplayRules { get; }
    }

    public class CustomEquipment
    {
        public CustomEquipment(EquipmentDef equipmentDef, ItemDisplayRuleDict itemDisplayRules)
        {
            EquipmentDef = equipmentDef;
            ItemDisplayRules = itemDisplayRules;
        }

        public EquipmentDef EquipmentDef { get; }
        public ItemDisplayRuleDict ItemDisplayRules { get; }
    }

    public static class ItemAPI
    {
        public static bool Add(CustomItem item)
        {
            ItemCatalog.Register(item.ItemDef);
            return true;
        }

        public static bool Add(CustomEquipment equipment)
        {
            EquipmentCatalog.Register(equipment.EquipmentDef);
            return true;
        }
    }

    public static class RecalculateStatsAPI
    {
        public delegate void StatHookEventHandler(CharacterBody sender, StatHookEventArgs args);

        public static event StatHookEventHandler GetStatCoefficients;

        /// <summary>
        /// Only these eight fields exist in this stub; R2API's args have many more, such as armor
        /// and crit.
        /// </summary>
        public class StatHookEventArgs
        {
            public float healthMultAdd;
            public float baseShieldAdd;
            public float baseCurseAdd;
            public float cooldownReductionAdd;
            public float damageMultAdd;
            public float moveSpeedMultAdd;
            public float attackSpeedMultAdd;
            public float baseDamageAdd;
        }

        // Raised from inside CharacterBody.RecalculateStats, which folds the args into the stats.
        internal static StatHookEventArgs Raise(CharacterBody body)
        {
            StatHookEventArgs args = new StatHookEventArgs();
            GetStatCoefficients?.Invoke(body, args);
            return args;
        }
    }

    public static class PrefabAPI
    {
        /// <summary>
        /// registerNetwork is ignored here; R2API registers the clone as a network prefab when it
        /// is true.
        /// </summary>
        public static GameObject InstantiateClone(GameObject g, string nameToSet, bool registerNetwork)
        {
            GameObject clone = UnityEngine.Object.Instantiate(g);
            clone.name = nameToSet;
            return clone;
        }
    }

    public interface IModdedUnlockableDataProvider
    {
        string AchievementIdentifier { get; }
        string UnlockableIdentifier { get; }
        string AchievementNameToken { get; }
        string UnlockableNameToken { get; }
        string AchievementDescToken { get; }
        Sprite Sprite { get; }
        Func<string> GetHowToUnlock { get; }
    }

    public static class UnlockableAPI
    {
        public static UnlockableDef AddUnlockable<T>() where T : BaseAchievement, IModdedUnlockableDataProvider, new()
        {
            T provider = new T();
            UnlockableDef unlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
            unlockableDef.cachedName = provider.UnlockableIdentifier;
            unlockableDef.nameToken = provider.UnlockableNameToken;
            unlockableDef.achievementIcon = provider.Sprite;
            unlockableDef.getHowToUnlockString = provider.GetHowToUnlock;
            AchievementManager.achievementDefs.Add(new AchievementDef
            {
                identifier = provider.AchievementIdentifier,
                unlockableRewardIdentifier = provider.UnlockableIdentifier,
                nameToken = provider.AchievementNameToken,
                descriptionToken = provider.AchievementDescToken,
                type = typeof(T)
            });
            return unlockableDef;
        }
    }

    public static class ContentAddition
    {
        public static bool AddBuffDef(BuffDef buffDef)
        {
            BuffCatalog.Register(buffDef);
            return true;
        }

        public static bool AddArtifactDef(ArtifactDef artifactDef)
        {
            ArtifactCatalog.Register(artifactDef);
            return true;
        }
    }
}

namespace R2API.Utils
{
    internal class Placeholder
    {
    }
}

namespace R2API.Networking
{
    internal class Placeholder
    {
    }
}

namespace R2API.Networking.Interfaces
{
    internal class Placeholder
    {
    }
}
