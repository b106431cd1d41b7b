// Stand-in for Risk of Rain 2's combat: damage, hit and death events, rolls, dots, blast attacks, effects,
// gold orbs and item notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoR2
{
    public enum DamageType { Generic }

    public enum DamageColorIndex { Default, Bleed, WeakPoint, Item }

    public enum ProcType { Behemoth }

    public struct ProcChainMask
    {
        private uint mask;

        public void AddProc(ProcType procType) => mask |= 1u << (int)procType;
    }

    public class DamageInfo
    {
        public GameObject attacker;
        public GameObject inflictor;
        public float damage;
        public bool crit;
        public float procCoefficient = 1f;
        public Vector3 force;
        public Vector3 position;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public bool rejected;
        public ProcChainMask procChainMask;
    }

    public class DamageReport
    {
        public readonly CharacterBody attackerBody;
        public readonly CharacterBody victimBody;

        /// <summary>
        /// Only the two bodies are filled in this stub; the game's report also carries the damage
        /// info, the damage dealt and both masters.
        /// </summary>
        public DamageReport(DamageInfo damageInfo, HealthComponent victim)
        {
            attackerBody = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null;
            victimBody = victim.body;
        }
    }

    public class GlobalEventManager : MonoBehaviour
    {
        public static readonly GlobalEventManager instance = new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
        public static Action<DamageReport> onCharacterDeathGlobal;
        public static Action<CharacterBody> onCharacterLevelUp;

        /// <summary>
        /// The original passed on does nothing in this stub, so only hooks act on a hit; the game's
        /// own OnHitEnemy applies its built-in on-hit items.
        /// </summary>
        public void OnHitEnemy(DamageInfo damageInfo, GameObject victim) => On.RoR2.GlobalEventManager.InvokeOnHitEnemy(this, damageInfo, victim, (self, info, v) => { });

        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject) => On.RoR2.GlobalEventManager.InvokeOnHitAll(this, damageInfo, hitObject, (self, info, h) => { });
    }

    public static class Util
    {
        // A roll under the chance succeeds; each point of luck rolls again and keeps the best roll (the worst for bad luck).
        public static bool CheckRoll(float percentChance, float luck = 0f, CharacterMaster effectOriginMaster = null)
        {
            if (percentChance <= 0f)
            {
                return false;
            }
            float roll = UnityEngine.Random.Range(0f, 100f);
            for (int i = 0; i < Math.Abs((int)luck); i++)
            {
                float again = UnityEngine.Random.Range(0f, 100f);
                roll = luck > 0f ? Math.Min(roll, again) : Math.Max(roll, again);
            }
            return roll < percentChance;
        }

        /// <summary>
        /// Luck here is just the Clover count; the game uses the master's luck stat.
        /// </summary>
        public static bool CheckRoll(float percentChance, CharacterMaster effectOriginMaster) =>
            CheckRoll(percentChance, effectOriginMaster ? effectOriginMaster.inventory.GetItemCount(RoR2Content.Items.Clover) : 0f, effectOriginMaster);

        public static float OnHitProcDamage(float damageThatProccedIt, float damageStat, float damageCoefficient) =>
            Math.Max(1f, damageThatProccedIt * damageCoefficient);

        // The rotation of an effect, which the stand-in does not draw.
        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) => Quaternion.identity;

        public static void ShuffleList<T>(List<T> list, Xoroshiro128Plus rng)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = rng.RangeInt(0, i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }
    }

    public class Xoroshiro128Plus
    {
        private readonly System.Random random;

        public Xoroshiro128Plus(ulong seed)
        {
            // Backed by System.Random, so a given seed yields other numbers than the game's
            // generator.
            random = new System.Random((int)(seed ^ (seed >> 32)));
        }

        public int RangeInt(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class DotController : MonoBehaviour
    {
        public enum DotIndex { Bleed, Burn, PercentBurn, Poison }

        public class DotStack
        {
            public DotIndex dotIndex;
            public GameObject attackerObject;
            public float timer;
            public float damageMultiplier;
        }

        /// <summary>
        /// Stacks are only recorded here: timers never run down and no damage is dealt, while the
        /// game's DotController ticks damage and removes expired stacks.
        /// </summary>
        public readonly List<DotStack> dotStackList = new List<DotStack>();

        public static DotController FindDotController(GameObject victim) => victim.GetComponent<DotController>();

        public bool HasDotActive(DotIndex dotIndex) => dotStackList.Any(dot => dot.dotIndex == dotIndex);

        public static void InflictDot(GameObject victimObject, GameObject attackerObject, DotIndex dotIndex, float duration = 8f, float damageMultiplier = 1f)
        {
            DotController controller = FindDotController(victimObject) ?? victimObject.AddComponent<DotController>();
            controller.dotStackList.Add(new DotStack { dotIndex = dotIndex, attackerObject = attackerObject, timer = duration, damageMultiplier = damageMultiplier });
        }
    }

    public class BlastAttack
    {
        public enum FalloffModel { None }

        public GameObject attacker;
        public GameObject inflictor;
        public TeamIndex teamIndex;
        public Vector3 position;
        public float radius;
        public float baseDamage;
        public float baseForce;
        public bool crit;
        public float procCoefficient;
        public ProcChainMask procChainMask;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
        public FalloffModel falloffModel;

        // Damages every living body of another team within the radius.
        public void Fire()
        {
            foreach (CharacterBody body in CharacterBody.readOnlyInstancesList.ToArray())
            {
                if (body.teamComponent.teamIndex != teamIndex && body.healthComponent.alive && Vector3.Distance(body.transform.position, position) <= radius)
                {
                    body.healthComponent.TakeDamage(new DamageInfo
                    {
                        attacker = attacker,
                        inflictor = inflictor,
                        damage = baseDamage,
                        crit = crit,
                        position = position,
                        procCoefficient = procCoefficient,
                        procChainMask = procChainMask,
                        damageType = damageType,
                        damageColorIndex = damageColorIndex
                    });
                }
            }
        }
    }

    public class EffectData
    {
        public Vector3 origin;
        public float scale;
        public Quaternion rotation;

        public void SetNetworkedObjectReference(GameObject networkedObject)
        {
        }
    }

    // Effects are drawn by the game; the stand-in draws nothing.
    public static class EffectManager
    {
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
        }
    }

    public static class LegacyResourcesAPI
    {
        public static T Load<T>(string path) where T : UnityEngine.Object, new() => Resources.Load<T>(path);
    }

    public class CharacterMasterNotificationQueue : MonoBehaviour
    {
        public enum TransformationType { Default, RegeneratingScrapRegen }

        public class TransformationInfo
        {
            public ItemIndex oldIndex;
            public ItemIndex newIndex;
            public TransformationType transformationType;
        }

        public readonly List<TransformationInfo> notifications = new List<TransformationInfo>();

        public static void PushItemTransformNotification(CharacterMaster characterMaster, ItemIndex oldIndex, ItemIndex newIndex, TransformationType transformationType)
        {
            CharacterMasterNotificationQueue queue = characterMaster.GetComponent<CharacterMasterNotificationQueue>() ?? characterMaster.gameObject.AddComponent<CharacterMasterNotificationQueue>();
            queue.notifications.Add(new TransformationInfo { oldIndex = oldIndex, newIndex = newIndex, transformationType = transformationType });
        }
    }
}

namespace RoR2.Orbs
{
    public abstract class Orb
    {
        public Vector3 origin;
        public HurtBox target;

        public abstract void OnArrival();
    }

    public class GoldOrb : Orb
    {
        public uint goldAmount;

        public override void OnArrival() => target.healthComponent.body.master.GiveMoney(goldAmount);
    }

    // Orbs fly to their target in the game; the stand-in's arrive at once.
    public class OrbManager
    {
        public static readonly OrbManager instance = new OrbManager();

        public void AddOrb(Orb orb) => orb.OnArrival();
    }
}

namespace RoR2.Projectile
{
    internal class Placeholder
    {
    }
}
