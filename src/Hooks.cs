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
            On.RoR2.ChestBehavior.ItemDrop += EmployeeBadge.EmployeeBadgeFunction;
            On.RoR2.BarrelInteraction.OnInteractionBegin += InteractionBuff.Interact;
            On.RoR2.GlobalEventManager.OnHitAll += VoidLeech.Leech;
            On.RoR2.GlobalEventManager.OnHitEnemy += Accelerator.Explode;
            GlobalEventManager.onCharacterDeathGlobal += VoidAegis.OnGlobalDeath;
            On.RoR2.EquipmentSlot.OnEquipmentExecuted += CandyBracelet.UseEquipment;
            On.EntityStates.GenericCharacterMain.ApplyJumpVelocity += Steve.JumpVelocity;
        }
    }
}
