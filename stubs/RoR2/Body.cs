// Stand-in for Risk of Rain 2's characters: bodies with their stats, buffs and danger state, masters, players,
// inventories with item corruption, health, teams, skills, motors, and the catalog of body prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using R2API;
using UnityEngine;

namespace RoR2
{
    public enum TeamIndex { None = -1, Neutral, Player, Monster }

    public enum SkillSlot { None = -1, Primary, Secondary, Utility, Special }

    public class CharacterBody : MonoBehaviour
    {
        private static readonly List<CharacterBody> instances = new List<CharacterBody>();
        public static IReadOnlyList<CharacterBody> readOnlyInstancesList => instances;
        public static event Action<CharacterBody> onBodyInventoryChangedGlobal;

        public float baseMaxHealth = 100f;
        public float baseMaxShield;
        public float baseDamage = 12f;
        public float baseAttackSpeed = 1f;
        public float baseMoveSpeed = 7f;
        public float baseJumpPower = 15f;

        public float maxHealth, maxShield, damage, attackSpeed, moveSpeed, jumpPower, cursePenalty;
        public bool isElite;
        public bool outOfDanger = true;
        private float outOfDangerStopwatch;

        public CharacterMaster master;
        public Inventory inventory;
        public HealthComponent healthComponent;
        public SkillLocator skillLocator;
        public InputBankTest inputBank;
        public TeamComponent teamComponent;
        public EquipmentSlot equipmentSlot;
        public HurtBox mainHurtBox;

        private Dictionary<BuffDef, int> buffs;
        public List<TimedBuff> timedBuffs;

        public class TimedBuff
        {
            public BuffDef buffDef;
            public float timer;
        }

        private void Awake()
        {
            healthComponent = GetComponent<HealthComponent>();
            skillLocator = GetComponent<SkillLocator>();
            inputBank = GetComponent<InputBankTest>();
            teamComponent = GetComponent<TeamComponent>();
            equipmentSlot = GetComponent<EquipmentSlot>();
            mainHurtBox = GetComponent<HurtBox>();
            buffs = new Dictionary<BuffDef, int>();
            timedBuffs = new List<TimedBuff>();
            instances.Add(this);
        }

        private void OnDestroy() => instances.Remove(this);

        public void RecalculateStats() => On.RoR2.CharacterBody.InvokeRecalculateStats(this, self => self.RecalculateStatsBody());

        /// <summary>
        /// Stats here come only from the base values and the R2API stat arguments, and jump power
        /// ignores the arguments entirely; the game's RecalculateStats also applies level growth
        /// and the effects of its own items and buffs.
        /// </summary>
        private void RecalculateStatsBody()
        {
            RecalculateStatsAPI.StatHookEventArgs args = RecalculateStatsAPI.Raise(this);
            float oldMaxHealth = maxHealth, oldMaxShield = maxShield;
            cursePenalty = 1f + args.baseCurseAdd;
            maxHealth = baseMaxHealth * (1f + args.healthMultAdd) / cursePenalty;
            maxShield = baseMaxShield + args.baseShieldAdd;
            damage = (baseDamage + args.baseDamageAdd) * (1f + args.damageMultAdd);
            attackSpeed = baseAttackSpeed * (1f + args.attackSpeedMultAdd);
            moveSpeed = baseMoveSpeed * (1f + args.moveSpeedMultAdd);
            jumpPower = baseJumpPower;
            foreach (GenericSkill skill in GetComponents<GenericSkill>())
            {
                skill.finalRechargeInterval = Mathf.Max(0.5f, skill.baseRechargeInterval - args.cooldownReductionAdd);
            }
            healthComponent.health = Mathf.Min(healthComponent.health + Mathf.Max(0f, maxHealth - oldMaxHealth), maxHealth);
            healthComponent.shield = Mathf.Min(healthComponent.shield + Mathf.Max(0f, maxShield - oldMaxShield), maxShield);
        }

        internal void OnInventoryChanged()
        {
            RecalculateStats();
            onBodyInventoryChangedGlobal?.Invoke(this);
        }

        public void OnSkillActivated(GenericSkill skill) => On.RoR2.CharacterBody.InvokeOnSkillActivated(this, skill, (self, s) => { });

        public void OnOutOfDangerChanged() => On.RoR2.CharacterBody.InvokeOnOutOfDangerChanged(this, self => { });

        internal void SetOutOfDanger(bool value)
        {
            outOfDangerStopwatch = 0f;
            if (outOfDanger != value)
            {
                outOfDanger = value;
                OnOutOfDangerChanged();
            }
        }

        public void AddBuff(BuffDef buffDef)
        {
            if (!buffDef.canStack && HasBuff(buffDef))
            {
                return;
            }
            buffs[buffDef] = GetBuffCount(buffDef) + 1;
            RecalculateStats();
        }

        public void RemoveBuff(BuffDef buffDef)
        {
            if (HasBuff(buffDef))
            {
                buffs[buffDef]--;
                RecalculateStats();
            }
        }

        public bool HasBuff(BuffDef buffDef) => GetBuffCount(buffDef) > 0;

        public int GetBuffCount(BuffDef buffDef) => buffs.TryGetValue(buffDef, out int count) ? count : 0;

        // A stacking buff gets a stack and a timed entry for each call; one that does not stack keeps one entry, at the longer time.
        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            TimedBuff timed = timedBuffs.FirstOrDefault(t => t.buffDef == buffDef);
            if (!buffDef.canStack && timed != null)
            {
                timed.timer = Mathf.Max(timed.timer, duration);
                return;
            }
            timedBuffs.Add(new TimedBuff { buffDef = buffDef, timer = duration });
            AddBuff(buffDef);
        }

        // The host runs this each fixed step: skills recharge, timed buffs run out, and a body out of harm for 7 seconds is out of danger.
        public void FixedUpdate()
        {
            foreach (GenericSkill skill in GetComponents<GenericSkill>())
            {
                skill.cooldownRemaining = Mathf.Max(0f, skill.cooldownRemaining - Time.fixedDeltaTime);
            }
            foreach (TimedBuff timed in timedBuffs.ToArray())
            {
                timed.timer -= Time.fixedDeltaTime;
                if (timed.timer <= 0f)
                {
                    timedBuffs.Remove(timed);
                    RemoveBuff(timed.buffDef);
                }
            }
            outOfDangerStopwatch += Time.fixedDeltaTime;
            if (!outOfDanger && outOfDangerStopwatch >= 7f)
            {
                SetOutOfDanger(true);
            }
        }
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex = TeamIndex.Monster;
        public Inventory inventory;
        public uint money;
        private CharacterBody body;

        private void Awake()
        {
            inventory = GetComponent<Inventory>() ?? gameObject.AddComponent<Inventory>();
            inventory.onInventoryChanged += () =>
            {
                if (body)
                {
                    body.OnInventoryChanged();
                }
            };
        }

        public CharacterBody GetBody() => body ? body : null;

        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            GameObject bodyObject = Instantiate(bodyPrefab);
            bodyObject.transform.position = position;
            bodyObject.transform.rotation = rotation;
            body = bodyObject.GetComponent<CharacterBody>();
            body.master = this;
            body.inventory = inventory;
            body.teamComponent.teamIndex = teamIndex;
            body.OnInventoryChanged();
            return body;
        }

        public CharacterBody Respawn(Vector3 footPosition, Quaternion rotation)
        {
            if (body)
            {
                Destroy(body.gameObject);
            }
            return SpawnBody(footPosition, rotation);
        }

        public void TrueKill()
        {
            if (body)
            {
                body.healthComponent.Suicide();
            }
        }

        public void GiveMoney(uint amount) => money += amount;
    }

    public class PlayerCharacterMasterController : MonoBehaviour
    {
        private static readonly List<PlayerCharacterMasterController> list = new List<PlayerCharacterMasterController>();
        public static IReadOnlyList<PlayerCharacterMasterController> instances => list;

        public CharacterMaster master;

        public CharacterBody body => master.GetBody();

        private void Awake()
        {
            master = GetComponent<CharacterMaster>();
            list.Add(this);
        }

        private void OnDestroy() => list.Remove(this);
    }

    public class Inventory : MonoBehaviour
    {
        private readonly Dictionary<ItemIndex, int> itemStacks = new Dictionary<ItemIndex, int>();
        public readonly List<ItemIndex> itemAcquisitionOrder = new List<ItemIndex>();
        public EquipmentIndex currentEquipmentIndex = EquipmentIndex.None;
        public event Action onInventoryChanged;

        public int GetItemCount(ItemIndex itemIndex) => itemStacks.TryGetValue(itemIndex, out int count) ? count : 0;

        public int GetItemCount(ItemDef itemDef) => itemDef ? GetItemCount(itemDef.itemIndex) : 0;

        public void GiveItem(ItemDef itemDef, int count = 1) => GiveItem(itemDef.itemIndex, count);

        public void GiveItem(ItemIndex itemIndex, int count = 1) => On.RoR2.Inventory.InvokeGiveItem_ItemIndex_int(this, itemIndex, count, (self, index, amount) => self.ChangeItem(index, amount));

        public void RemoveItem(ItemDef itemDef, int count = 1) => RemoveItem(itemDef.itemIndex, count);

        public void RemoveItem(ItemIndex itemIndex, int count = 1) => ChangeItem(itemIndex, -Math.Min(count, GetItemCount(itemIndex)));

        public void CopyItemsFrom(Inventory other)
        {
            foreach (ItemIndex index in itemAcquisitionOrder.ToArray())
            {
                ChangeItem(index, -GetItemCount(index), false);
            }
            foreach (ItemIndex index in other.itemAcquisitionOrder)
            {
                ChangeItem(index, other.GetItemCount(index), false);
            }
            Corrupt();
            onInventoryChanged?.Invoke();
        }

        public void SetEquipmentIndex(EquipmentIndex equipmentIndex)
        {
            currentEquipmentIndex = equipmentIndex;
            onInventoryChanged?.Invoke();
        }

        private void ChangeItem(ItemIndex itemIndex, int count, bool notify = true)
        {
            if (count == 0)
            {
                return;
            }
            int total = GetItemCount(itemIndex) + count;
            itemStacks[itemIndex] = total;
            if (total <= 0)
            {
                itemAcquisitionOrder.Remove(itemIndex);
            }
            else if (!itemAcquisitionOrder.Contains(itemIndex))
            {
                itemAcquisitionOrder.Add(itemIndex);
            }
            if (notify)
            {
                Corrupt();
                onInventoryChanged?.Invoke();
            }
        }

        // A void item held turns every stack of the item it corrupts into itself.
        private void Corrupt()
        {
            foreach (ItemDef.Pair pair in Items.ContagiousItemManager.transformations)
            {
                int count = GetItemCount(pair.itemDef1);
                if (count > 0 && GetItemCount(pair.itemDef2) > 0)
                {
                    ChangeItem(pair.itemDef1.itemIndex, -count, false);
                    ChangeItem(pair.itemDef2.itemIndex, count, false);
                }
            }
        }
    }

    public class HealthComponent : MonoBehaviour
    {
        public static class AssetReferences
        {
            public static GameObject crowbarImpactEffectPrefab = new GameObject("ImpactCrowbar");
        }

        public CharacterBody body;
        public float health, shield, barrier;
        public bool alive = true;

        public float fullHealth => body.maxHealth;
        public float fullShield => body.maxShield;
        public float combinedHealth => health + shield + barrier;
        public float fullCombinedHealth => fullHealth + fullShield;
        public bool isHealthLow => health + shield <= (fullHealth + fullShield) * 0.25f;

        private void Awake() => body = GetComponent<CharacterBody>();

        public void TakeDamage(DamageInfo damageInfo) => On.RoR2.HealthComponent.InvokeTakeDamage(this, damageInfo, (self, info) => self.TakeDamageBody(info));

        /// <summary>
        /// Damage here is taken from barrier, then shield, then health exactly as given; the game's
        /// TakeDamage also reduces it by armor, doubles it on a crit and runs many other steps
        /// first.
        /// </summary>
        private void TakeDamageBody(DamageInfo damageInfo)
        {
            if (!alive)
            {
                return;
            }
            float damage = damageInfo.damage;
            float fromBarrier = Mathf.Min(barrier, damage);
            barrier -= fromBarrier;
            float fromShield = Mathf.Min(shield, damage - fromBarrier);
            shield -= fromShield;
            health -= damage - fromBarrier - fromShield;
            UpdateLastHitTime(damage, damageInfo.position, false, damageInfo.attacker);
            if (health <= 0f)
            {
                Die(damageInfo);
            }
        }

        public void UpdateLastHitTime(float damageValue, Vector3 damagePosition, bool damageIsSilent, GameObject attacker) =>
            On.RoR2.HealthComponent.InvokeUpdateLastHitTime(this, damageValue, damagePosition, damageIsSilent, attacker, (self, value, position, silent, source) => self.body.SetOutOfDanger(false));

        private void Die(DamageInfo damageInfo)
        {
            health = shield = barrier = 0f;
            alive = false;
            GlobalEventManager.onCharacterDeathGlobal?.Invoke(new DamageReport(damageInfo, this));
        }

        public void Suicide()
        {
            if (alive)
            {
                Die(new DamageInfo { position = transform.position });
            }
        }

        /// <summary>
        /// The proc mask and nonRegen flag are ignored and only missing health is filled, so an
        /// amount above fullHealth - health is cut off; the game's Heal also applies healing
        /// bonuses from items and turns overheal into barrier for a holder of BarrierOnOverHeal.
        /// </summary>
        public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen = true)
        {
            float healed = Mathf.Max(0f, Mathf.Min(amount, fullHealth - health));
            health += healed;
            return healed;
        }

        public float HealFraction(float fraction, ProcChainMask procChainMask) => Heal(fraction * fullHealth, procChainMask);

        public void AddBarrier(float value) => barrier = Mathf.Min(barrier + value, fullCombinedHealth);
    }

    public class TeamComponent : MonoBehaviour
    {
        public TeamIndex teamIndex = TeamIndex.None;

        public static TeamIndex GetObjectTeam(GameObject gameObject)
        {
            TeamComponent team = gameObject ? gameObject.GetComponent<TeamComponent>() : null;
            return team ? team.teamIndex : TeamIndex.None;
        }
    }

    public class HurtBox : MonoBehaviour
    {
        public HealthComponent healthComponent;

        private void Awake() => healthComponent = GetComponent<HealthComponent>();
    }

    public class GenericSkill : MonoBehaviour
    {
        public float baseRechargeInterval;
        public float finalRechargeInterval;
        public float cooldownRemaining;
        public CharacterBody characterBody;

        private void Awake() => characterBody = GetComponent<CharacterBody>();

        // Fires the skill when it is off cooldown, which starts its cooldown.
        public bool ExecuteIfReady()
        {
            if (cooldownRemaining > 0f)
            {
                return false;
            }
            cooldownRemaining = finalRechargeInterval;
            characterBody.OnSkillActivated(this);
            return true;
        }
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary, secondary, utility, special;

        private void Awake()
        {
            GenericSkill[] skills = GetComponents<GenericSkill>();
            primary = skills[0];
            secondary = skills[1];
            utility = skills[2];
            special = skills[3];
        }

        public SkillSlot FindSkillSlot(GenericSkill skill) => skill == primary ? SkillSlot.Primary : skill == secondary ? SkillSlot.Secondary
            : skill == utility ? SkillSlot.Utility : skill == special ? SkillSlot.Special : SkillSlot.None;
    }

    public class CharacterMotor : MonoBehaviour
    {
        public Vector3 velocity;
    }

    public class InputBankTest : MonoBehaviour
    {
    }

    public class Interactor : MonoBehaviour
    {
    }

    public class SetStateOnHurt : MonoBehaviour
    {
        public float stunDuration;

        /// <summary>
        /// Only stores the duration on the target's component; the game's version puts the target
        /// into a stunned state for that long.
        /// </summary>
        public static void SetStunOnObject(GameObject target, float duration)
        {
            SetStateOnHurt state = target.GetComponent<SetStateOnHurt>();
            if (state)
            {
                state.stunDuration = duration;
            }
        }
    }

    public static class BodyCatalog
    {
        /// <summary>
        /// Only these eight bodies exist, with the base health and damage given here, so
        /// FindBodyPrefab gives null in this stub for any other body name the game's catalog would
        /// find.
        /// </summary>
        private static readonly List<GameObject> bodyPrefabs = new List<GameObject>
        {
            Body("CommandoBody", 110f, 12f), Body("HuntressBody", 90f, 12f), Body("LemurianBody", 80f, 11f),
            Body("BeetleBody", 80f, 12f), Body("GolemBody", 480f, 20f), Body("ShopkeeperBody", 1000f, 0f),
            Body("BrotherGlassBody", 1000f, 3f), Body("AffixEarthHealerBody", 100f, 0f)
        };

        public static IEnumerable<GameObject> allBodyPrefabs => bodyPrefabs;

        public static GameObject FindBodyPrefab(string bodyName) => bodyPrefabs.FirstOrDefault(prefab => prefab.name == bodyName);

        private static GameObject Body(string name, float health, float damage)
        {
            GameObject prefab = new GameObject(name);
            prefab.SetActive(false);
            CharacterBody body = prefab.AddComponent<CharacterBody>();
            body.baseMaxHealth = health;
            body.baseDamage = damage;
            prefab.AddComponent<HealthComponent>();
            prefab.AddComponent<TeamComponent>();
            prefab.AddComponent<HurtBox>();
            prefab.AddComponent<GenericSkill>();
            prefab.AddComponent<GenericSkill>().baseRechargeInterval = 4f;
            prefab.AddComponent<GenericSkill>().baseRechargeInterval = 6f;
            prefab.AddComponent<GenericSkill>().baseRechargeInterval = 8f;
            prefab.AddComponent<SkillLocator>();
            prefab.AddComponent<CharacterMotor>();
            prefab.AddComponent<InputBankTest>();
            prefab.AddComponent<Interactor>();
            prefab.AddComponent<EquipmentSlot>();
            prefab.AddComponent<SetStateOnHurt>();
            return prefab;
        }
    }
}
