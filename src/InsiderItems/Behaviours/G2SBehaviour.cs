/*
 * Per-master component that counts kills made by its master's body while the body holds the scrap
 * generator item, and pays out scrap once a configured kill count is reached. Init resets the
 * counter, subscribes to the global death and run-start events and stores the shared requirement.
 * The component destroys itself when a new run starts, and OnDestroy removes both subscriptions so
 * the static events stop calling it.
 */
using BepInEx.Configuration;
using InsiderItems.Flags;
using RoR2;
using RoR2.Items;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Behaviours
{
    class GeneratorBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Kills since the last payout.
        /// </summary>
        private int kills = 0;
        /// <summary>
        /// Static, so every instance shares the requirement set by the latest Init.
        /// </summary>
        private static ConfigEntry<int> killReq;
        public void Init(ConfigEntry<int> req)
        {
            kills = 0;
            Hooks();
            killReq = req;
        }

        private void Hooks()
        {
            GlobalEventManager.onCharacterDeathGlobal += GlobalEventManager_onCharacterDeathGlobal;
            Run.onRunStartGlobal += Run_onRunStartGlobal;
        }

        private void Run_onRunStartGlobal(Run _)
        {
            Destroy(this);
        }

        private void OnDestroy()
        {
            GlobalEventManager.onCharacterDeathGlobal -= GlobalEventManager_onCharacterDeathGlobal;
            Run.onRunStartGlobal -= Run_onRunStartGlobal;
        }

        private void GlobalEventManager_onCharacterDeathGlobal(DamageReport report)
        {
            if (NetworkServer.active)
            {
                // Comparing with this object's CharacterMaster ties the counter to one master, so
                // kills by other characters don't count here.
                if (report.attackerBody != null && report.attackerBody.inventory != null && report.attackerBody.master == GetComponent<CharacterMaster>()) //if attacker has inventory and is this master's body
                {
                    CharacterBody atk = report.attackerBody;
                    int itemCount = atk.inventory.GetItemCount(Items.ScrapGenerator.instance.ItemDef);
                    // Only kills made while holding at least one generator add to the count.
                    if (itemCount > 0)
                    {
                        kills++;
                        // A requirement of 0 or less pays out on every counted kill.
                        if (kills >= killReq.Value)
                        {
                            if (atk.master != null)
                            {
                                CharacterMaster master = atk.master;
                                // Payouts add up by stack count: 1 stack gives 1 green and 2
                                // white; a 2nd adds 1 green; a 3rd adds 1 white and 1 red; each
                                // stack past 3 adds 1 green. With 5 stacks: 4 green, 3 white, 1
                                // red.
                                if (itemCount >= 1)
                                {
                                    master.inventory.GiveItem(RoR2Content.Items.ScrapGreen, 1);
                                    master.inventory.GiveItem(RoR2Content.Items.ScrapWhite, 2);
                                    RepeatNotification(master, RoR2Content.Items.ScrapWhite, 2);
                                    RepeatNotification(master, RoR2Content.Items.ScrapGreen, 1);
                                }
                                if (itemCount >= 2)
                                {
                                    master.inventory.GiveItem(RoR2Content.Items.ScrapGreen, 1);
                                    RepeatNotification(master, RoR2Content.Items.ScrapGreen, 1);
                                }
                                if (itemCount >= 3)
                                {
                                    master.inventory.GiveItem(RoR2Content.Items.ScrapWhite, 1);
                                    master.inventory.GiveItem(RoR2Content.Items.ScrapRed, 1);
                                    RepeatNotification(master, RoR2Content.Items.ScrapWhite, 1);
                                    RepeatNotification(master, RoR2Content.Items.ScrapRed, 1);
                                }
                                if (itemCount > 3)
                                {
                                    master.inventory.GiveItem(RoR2Content.Items.ScrapGreen, (itemCount - 3));
                                    RepeatNotification(master, RoR2Content.Items.ScrapGreen, (itemCount - 3));
                                }
                                // The count is reset only after a payout.
                                kills = 0;
                            }
                        }
                    }
                    else
                    {
                        // A kill made without the item drops any progress toward the next payout.
                        if (kills > 0)
                        {
                            kills = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes one notification per scrap unit, each shown as the generator turning into that
        /// scrap.
        /// </summary>
        private void RepeatNotification(CharacterMaster master, ItemDef scrap, int amount = 1)
        {
            for (int i = 0; i < amount; i++)
            {
                CharacterMasterNotificationQueue.PushItemTransformNotification(master, Items.ScrapGenerator.instance.ItemDef.itemIndex, scrap.itemIndex, CharacterMasterNotificationQueue.TransformationType.RegeneratingScrapRegen);
            }
        }
    }
}
