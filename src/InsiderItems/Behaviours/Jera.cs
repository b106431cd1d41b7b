/*
 * Spawns an allied copy of a character beside it. SpawnSplit builds a spawn card from the body's
 * master and a temporary inventory holding every item except Jera. It then requests a close,
 * direct spawn on the player team around this object. Once the server reports success, the clone
 * gets those items plus a health modifier stacked by the body's Jera count and one clone marker,
 * and the spawn card is destroyed after the request.
 */
using InsiderItems.Flags;
using RoR2;
using RoR2.Items;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Behaviours
{
    class JeraBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Number of successful clones made by this component.
        /// </summary>
        public int spawned = 0;
        public void Split(CharacterBody body)
        {
            SpawnSplit(body);
            
        }

        public void SpawnSplit(CharacterBody body)
        {
            //CreateMasterCopy, store inv, spawn copy, copy inv to copy

            MasterCopySpawnCard mscCopy = MasterCopySpawnCard.FromMaster(body.master, false, false, null);
            Inventory fakeInventory = new Inventory();
            fakeInventory.CopyItemsFrom(body.inventory);
            // All Jera stacks are removed so the clone doesn't receive Jera.
            fakeInventory.RemoveItem(Items.Jera.instance.ItemDef.itemIndex, fakeInventory.GetItemCount(Items.Jera.instance.ItemDef));

            DirectorCore.MonsterSpawnDistance distance = DirectorCore.MonsterSpawnDistance.Close;
            DirectorPlacementRule placementRule = new DirectorPlacementRule
            {
                spawnOnTarget = transform, // we do this so it spawns right beside it
                placementMode = DirectorPlacementRule.PlacementMode.Direct
            };
            // Fills the placement rule's min and max distance for the Close setting.
            DirectorCore.GetMonsterSpawnDistance(distance, out placementRule.minDistance, out placementRule.maxDistance);
            // The clone is always on the player team whatever the source's team, and it can spawn
            // even when the team is at its member limit.
            DirectorSpawnRequest directorSpawnRequest = new DirectorSpawnRequest(mscCopy, placementRule, RoR2Application.rng)
            {
                teamIndexOverride = TeamIndex.Player,
                ignoreTeamMemberLimit = true,
                summonerBodyObject = body.gameObject
            };

            directorSpawnRequest.onSpawnedServer += (SpawnCard.SpawnResult result) =>
            {
                if (!result.success)
                {
                    Log.LogWarning("something happened, and it wasnt good!");
                    return;
                }
                CharacterMaster spawnedMaster = result.spawnedInstance.GetComponent<CharacterMaster>();
                spawnedMaster.inventory.CopyItemsFrom(fakeInventory);
                // The body's Jera count is read when the spawn callback runs.
                spawnedMaster.inventory.GiveItem(JeraHealthModifier.instance.ItemDef, body.inventory.GetItemCount(Items.Jera.instance.ItemDef));
                spawnedMaster.inventory.GiveItem(JeraCloneIndicator.instance.ItemDef, 1);
                // Only successful spawns are counted.
                spawned++;
            };
            DirectorCore.instance.TrySpawnObject(directorSpawnRequest);

            Destroy(mscCopy);
        }
    }
}
