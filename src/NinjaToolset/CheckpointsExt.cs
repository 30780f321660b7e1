/*
 * Extension helpers for checkpoint save data: private game members are reached through cached
 * reflection handles, and Equal, Copy and Clone let stored checkpoints be compared and kept apart
 * from the game's live instances.
 */
using System.Reflection;

using static NinjaToolset.Tools.Checkpoints;

namespace NinjaToolset
{
    public static class CheckpointsExt
    {
        public static void SetFastRetry(this ProgressionManager prog, CheckpointSaveInfo checkpoint)
        {
            _FastRetrySaveInfo.SetValue(prog, checkpoint);
        }

        public static void UpdateSaveGameCheckpointDataExt(this Checkpoint cp)
        {
            _UpdateSaveGameCheckpointData.Invoke(cp, new object[]{} );
        }

        /// <summary>
        /// False when either side is null; otherwise compares the level, position, mana, facing and
        /// dimension fields one by one.
        /// </summary>
        public static bool Equal(this CheckpointSaveInfo cp1, CheckpointSaveInfo cp2)
        {
            return 
                cp1 != null && cp2 != null &&
                cp1.loadedLevelCheckpointIndex == cp2.loadedLevelCheckpointIndex &&
                cp1.loadedLevelDimension == cp2.loadedLevelDimension &&
                cp1.loadedLevelName == cp2.loadedLevelName &&
                cp1.loadedLevelPlayerPosition == cp2.loadedLevelPlayerPosition &&
                cp1.mana == cp2.mana &&
                cp1.playerFacingDirection == cp2.playerFacingDirection &&
                cp1.playerLocationDimension == cp2.playerLocationDimension &&
                cp1.playerLocationSceneName == cp2.playerLocationSceneName;
        }

        /// <summary>
        /// Builds a new string from the same characters, so the result is a separate instance from
        /// the input.
        /// </summary>
        public static string Copy(this string str)
        {
            char[] res = new char[str.Length];
            str.CopyTo(0, res, 0, str.Length);
            return new string(res);
        }

        /// <summary>
        /// After the copy constructor, both scene-name strings are replaced with fresh instances
        /// from Copy.
        /// </summary>
        public static CheckpointSaveInfo Clone(this CheckpointSaveInfo cp)
        {
            CheckpointSaveInfo res = new CheckpointSaveInfo(cp);
            res.loadedLevelName = Copy(cp.loadedLevelName);
            res.playerLocationSceneName = Copy(cp.playerLocationSceneName);
            return res;
        }

        /// <summary>
        /// Looked up once when the class initializes; both target non-public instance members by
        /// name.
        /// </summary>
        static FieldInfo _FastRetrySaveInfo = typeof(ProgressionManager).GetField("fastRetrySaveInfo",
            BindingFlags.NonPublic | BindingFlags.Instance);
        static MethodInfo _UpdateSaveGameCheckpointData = typeof(Checkpoint).GetMethod("UpdateSaveGameCheckpointData",
            BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
