/*
 * After the player's normal late update, digit keys load the matching checkpoint slot and K stores
 * a new snapshot.
 */
using MonoMod;
using UnityEngine;

using NinjaToolset;
using NinjaToolset.Tools;

public class patch_PlayerController : PlayerController
{
    private extern void orig_LateUpdate();

    private void LateUpdate()
    {
        orig_LateUpdate();

        for (int I = 0; I < Checkpoints.List.Length; I++){
            if (Inputs.Instance.Pressed(I.ToString())){
                Checkpoints.LoadCheckpoint(I);
                // Only the lowest pressed digit loads in a frame.
                break;
            }
        }
        if (Inputs.Instance.Pressed("k"))
            Checkpoints.AddMiniState();
    }
}
