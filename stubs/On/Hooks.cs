// Stand-in for the MonoMod hook assembly (the On.* namespaces): an event of hook_X delegates for each game method
// the plugin hooks. The game method runs through the chain: the last hook added is outermost, and the innermost
// orig is the game's own body, so a hook that does not call orig stops the game's own body.
using System;

namespace On
{
    internal static class HookChain
    {
        /// <summary>
        /// The chain is rebuilt from the event's invocation list on every Invoke call, so hooks run
        /// only when a stub method calls its Invoke helper; MonoMod instead installs a detour on
        /// the game method itself when a hook is added, so the hook runs on every call to that
        /// method from any caller.
        /// </summary>
        internal static TOrig Build<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> wrap) where THook : Delegate
        {
            TOrig orig = body;
            if (hooks != null)
            {
                foreach (THook hook in hooks.GetInvocationList())
                {
                    orig = wrap(hook, orig);
                }
            }
            return orig;
        }
    }
}

namespace On.RoR2
{
    using global::RoR2;
    using UnityEngine;
    using Body = global::RoR2.CharacterBody;
    using Health = global::RoR2.HealthComponent;
    using Events = global::RoR2.GlobalEventManager;
    using Slot = global::RoR2.EquipmentSlot;

    public static class GlobalEventManager
    {
        public delegate void orig_OnHitEnemy(Events self, DamageInfo damageInfo, GameObject victim);
        public delegate void hook_OnHitEnemy(orig_OnHitEnemy orig, Events self, DamageInfo damageInfo, GameObject victim);
        public static event hook_OnHitEnemy OnHitEnemy;
        internal static void InvokeOnHitEnemy(Events self, DamageInfo info, GameObject victim, orig_OnHitEnemy body) => HookChain.Build(OnHitEnemy, body, (h, o) => (s, d, v) => h(o, s, d, v))(self, info, victim);

        public delegate void orig_OnHitAll(Events self, DamageInfo damageInfo, GameObject hitObject);
        public delegate void hook_OnHitAll(orig_OnHitAll orig, Events self, DamageInfo damageInfo, GameObject hitObject);
        public static event hook_OnHitAll OnHitAll;
        internal static void InvokeOnHitAll(Events self, DamageInfo info, GameObject hitObject, orig_OnHitAll body) => HookChain.Build(OnHitAll, body, (h, o) => (s, d, v) => h(o, s, d, v))(self, info, hitObject);
    }

    public static class HealthComponent
    {
        public delegate void orig_TakeDamage(Health self, DamageInfo damageInfo);
        public delegate void hook_TakeDamage(orig_TakeDamage orig, Health self, DamageInfo damageInfo);
        public static event hook_TakeDamage TakeDamage;
        internal static void InvokeTakeDamage(Health self, DamageInfo info, orig_TakeDamage body) => HookChain.Build(TakeDamage, body, (h, o) => (s, d) => h(o, s, d))(self, info);

        public delegate void orig_UpdateLastHitTime(Health self, float damageValue, Vector3 damagePosition, bool damageIsSilent, GameObject attacker);
        public delegate void hook_UpdateLastHitTime(orig_UpdateLastHitTime orig, Health self, float damageValue, Vector3 damagePosition, bool damageIsSilent, GameObject attacker);
        public static event hook_UpdateLastHitTime UpdateLastHitTime;
        internal static void InvokeUpdateLastHitTime(Health self, float value, Vector3 position, bool silent, GameObject attacker, orig_UpdateLastHitTime body) => HookChain.Build(UpdateLastHitTime, body, (h, o) => (s, v, p, q, a) => h(o, s, v, p, q, a))(self, value, position, silent, attacker);
    }

    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(Body self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, Body self);
        public static event hook_RecalculateStats RecalculateStats;
        internal static void InvokeRecalculateStats(Body self, orig_RecalculateStats body) => HookChain.Build(RecalculateStats, body, (h, o) => s => h(o, s))(self);

        public delegate void orig_OnSkillActivated(Body self, GenericSkill skill);
        public delegate void hook_OnSkillActivated(orig_OnSkillActivated orig, Body self, GenericSkill skill);
        public static event hook_OnSkillActivated OnSkillActivated;
        internal static void InvokeOnSkillActivated(Body self, GenericSkill skill, orig_OnSkillActivated body) => HookChain.Build(OnSkillActivated, body, (h, o) => (s, k) => h(o, s, k))(self, skill);

        public delegate void orig_OnOutOfDangerChanged(Body self);
        public delegate void hook_OnOutOfDangerChanged(orig_OnOutOfDangerChanged orig, Body self);
        public static event hook_OnOutOfDangerChanged OnOutOfDangerChanged;
        internal static void InvokeOnOutOfDangerChanged(Body self, orig_OnOutOfDangerChanged body) => HookChain.Build(OnOutOfDangerChanged, body, (h, o) => s => h(o, s))(self);
    }

    public static class ChestBehavior
    {
        public delegate void orig_ItemDrop(global::RoR2.ChestBehavior self);
        public delegate void hook_ItemDrop(orig_ItemDrop orig, global::RoR2.ChestBehavior self);
        public static event hook_ItemDrop ItemDrop;
        internal static void InvokeItemDrop(global::RoR2.ChestBehavior self, orig_ItemDrop body) => HookChain.Build(ItemDrop, body, (h, o) => s => h(o, s))(self);
    }

    public static class BarrelInteraction
    {
        public delegate void orig_OnInteractionBegin(global::RoR2.BarrelInteraction self, Interactor activator);
        public delegate void hook_OnInteractionBegin(orig_OnInteractionBegin orig, global::RoR2.BarrelInteraction self, Interactor activator);
        public static event hook_OnInteractionBegin OnInteractionBegin;
        internal static void InvokeOnInteractionBegin(global::RoR2.BarrelInteraction self, Interactor activator, orig_OnInteractionBegin body) => HookChain.Build(OnInteractionBegin, body, (h, o) => (s, a) => h(o, s, a))(self, activator);
    }

    public static class EquipmentSlot
    {
        public delegate void orig_Update(Slot self);
        public delegate void hook_Update(orig_Update orig, Slot self);
        public static event hook_Update Update;
        internal static void InvokeUpdate(Slot self, orig_Update body) => HookChain.Build(Update, body, (h, o) => s => h(o, s))(self);

        public delegate bool orig_PerformEquipmentAction(Slot self, EquipmentDef equipmentDef);
        public delegate bool hook_PerformEquipmentAction(orig_PerformEquipmentAction orig, Slot self, EquipmentDef equipmentDef);
        public static event hook_PerformEquipmentAction PerformEquipmentAction;
        internal static bool InvokePerformEquipmentAction(Slot self, EquipmentDef def, orig_PerformEquipmentAction body) => HookChain.Build(PerformEquipmentAction, body, (h, o) => (s, d) => h(o, s, d))(self, def);
    }

    public static class Inventory
    {
        public delegate void orig_GiveItem_ItemIndex_int(global::RoR2.Inventory self, ItemIndex itemIndex, int count);
        public delegate void hook_GiveItem_ItemIndex_int(orig_GiveItem_ItemIndex_int orig, global::RoR2.Inventory self, ItemIndex itemIndex, int count);
        public static event hook_GiveItem_ItemIndex_int GiveItem_ItemIndex_int;
        internal static void InvokeGiveItem_ItemIndex_int(global::RoR2.Inventory self, ItemIndex index, int count, orig_GiveItem_ItemIndex_int body) => HookChain.Build(GiveItem_ItemIndex_int, body, (h, o) => (s, i, c) => h(o, s, i, c))(self, index, count);
    }
}

namespace On.RoR2.Items
{
    public static class ContagiousItemManager
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);
        public static event hook_Init Init;
        internal static void InvokeInit(orig_Init body) => HookChain.Build(Init, body, (h, o) => () => h(o))();
    }
}

namespace On.EntityStates
{
    using global::RoR2;

    public static class GenericCharacterMain
    {
        public delegate void orig_ApplyJumpVelocity(CharacterMotor characterMotor, CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault);
        public delegate void hook_ApplyJumpVelocity(orig_ApplyJumpVelocity orig, CharacterMotor characterMotor, CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault);
        public static event hook_ApplyJumpVelocity ApplyJumpVelocity;
        internal static void InvokeApplyJumpVelocity(CharacterMotor motor, CharacterBody body, float horizontal, float vertical, bool vault, orig_ApplyJumpVelocity orig) => HookChain.Build(ApplyJumpVelocity, orig, (h, o) => (m, b, x, y, v) => h(o, m, b, x, y, v))(motor, body, horizontal, vertical, vault);
    }
}
