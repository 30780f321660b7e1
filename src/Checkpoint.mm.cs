/*
 * After the original trigger handler runs, pushes a clone of the game's current checkpoint into
 * the save-state list.
 */
using MonoMod;
using UnityEngine;

using static NinjaToolset.Tools.Checkpoints;

public class patch_Checkpoint : Checkpoint
{
    private extern void orig_OnTriggerStay2D(Collider2D collider);

    private void OnTriggerStay2D(Collider2D collider)
    {
        orig_OnTriggerStay2D(collider);
        AddAutoCheckpoint(this);
    }
}
