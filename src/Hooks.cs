/*
 * Subscribes item handlers to game events, some as plain event listeners and others as On hooks
 * that wrap game methods, so each item's effect runs when its event fires.
 */
using EntityStates;
using EntityStates.Captain.Weapon;
using InsiderItems.Items;
using On;
using RoR2;
using RoR2.Networking;

namespace InsiderItems
{
    public class Hooks
    {
        internal static void Init()
        {
            GlobalEventManager.onCharacterLevelUp += ChangelingSoul.GlobalEventManager_onCharacterLevelUp;
            R2API.RecalculateStatsAPI.GetStatCoefficients += ChangelingSoul.SoulIncrease;
            // Every `.instance` used from here on must already be set, because binding a method on
            // a null instance throws and stops the subscriptions after it.
            On.RoR2.ChestBehavior.ItemDrop += EmployeeBadge.instance.EmployeeBadgeFunction;
            On.RoR2.BarrelInteraction.OnInteractionBegin += InteractionBuff.instance.Interact;
            On.RoR2.GlobalEventManager.OnHitAll += VoidLeech.instance.Leech;
            On.RoR2.GlobalEventManager.OnHitEnemy += Accelerator.instance.Explode;
            GlobalEventManager.onCharacterDeathGlobal += VoidAegis.instance.OnGlobalDeath;
            EquipmentSlot.onServerEquipmentActivated += CandyBracelet.instance.UseEquipment;
            On.EntityStates.GenericCharacterMain.ApplyJumpVelocity += Steve.JumpVelocity;
        }
    }
}
