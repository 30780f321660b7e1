/*
 * Forces repairOnEnterRoom to true on every room entry, then runs the original room-entry handler.
 */
using UnityEngine;
using MonoMod;

using static NinjaToolset.Tools.Checkpoints;

public class patch_BreakableCollision : BreakableCollision
{
    private extern void orig_OnEnterRoom(bool teleportedInRoom);

    private void OnEnterRoom(bool teleportedInRoom)
    {
        repairOnEnterRoom = true;
        orig_OnEnterRoom(teleportedInRoom);
    }
}
