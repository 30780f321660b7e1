/*
 * Keeps a newest-first list of up to ten checkpoint snapshots and restores them on request;
 * loading briefly turns off saving through the shared AllowSaving flag.
 */
using System.Collections;
using UnityEngine;

namespace NinjaToolset.Tools
{
    public static class Checkpoints
    {
        /// <summary>
        /// Index 0 holds the newest entry; empty slots are null.
        /// </summary>
        public static CheckpointSaveInfo[] List = new CheckpointSaveInfo[10];
        public static patch_Checkpoint[] AssocList = new patch_Checkpoint[List.Length];

        static LevelManager Game => Manager<LevelManager>.Instance;
        static ProgressionManager Save => Manager<ProgressionManager>.Instance;

        public static void LoadCheckpoint(int index)
        {
            if (List[index] == null)
                return;

            // The slot and the game each get their own clone, so later changes the game makes to
            // its checkpoint can't reach the stored snapshot.
            List[index] = List[index].Clone();
            Save.ClearFastRetryInfo();
            Save.checkpointSaveInfo = List[index].Clone();
            Game.LoadToLastCheckpoint(true, false);
            Save.StartCoroutine(DisableSaveRoutine());
        }

        public static IEnumerator DisableSaveRoutine()
        {
            // If saving is already off, it stays off and is not turned back on.
            if (!patch_SaveManager.AllowSaving)
                yield break;
            patch_SaveManager.AllowSaving = false;
            // Realtime wait, so the timescale doesn't change the delay.
            yield return new WaitForSecondsRealtime(1.69f);
            if (patch_SaveManager.AllowSaving)
                yield break;
            patch_SaveManager.AllowSaving = true;
        }

        public static void AddCheckpoint(CheckpointSaveInfo cp)
        {
            // Ignored while saving is off or when identical to the newest entry; otherwise entries
            // shift one slot down and the one at index 9 drops out.
            if (!patch_SaveManager.AllowSaving || (List[0] != null && List[0].Equal(cp)))
                return;

            for (int I = List.Length-1; I > 0; I--) {
                List[I] = List[I-1];
            }
            List[0] = cp;
        }

        public static void AddMiniState()
        {
            // Saving is briefly enabled so AddCheckpoint accepts the snapshot, then the disabled
            // state is restored.
            if (!patch_SaveManager.AllowSaving){
                CheckpointSaveInfo state = SaveCheckpoint();
                patch_SaveManager.AllowSaving = true;
                AddCheckpoint(state);
                patch_SaveManager.AllowSaving = false;
            } else
                AddCheckpoint(SaveCheckpoint());
        }

        public static void AddAutoCheckpoint(patch_Checkpoint cp)
        {
            AddCheckpoint(Save.checkpointSaveInfo.Clone());
        }

        public static CheckpointSaveInfo SaveCheckpoint()
        {
            Vector2 pos = new Vector2(Manager<PlayerManager>.Instance.Player.transform.position.x,
                                                Manager<PlayerManager>.Instance.Player.transform.position.y);
            Save.SaveFastRetryCheckpoint(pos);
            return Save.FastRetrySaveInfo.Clone();
        }
    }
}
