/*
 * Holds the static AllowSaving flag that gates saves, toggled by pressing J; PatchedSave calls the
 * base save only when the flag is set.
 */
using MonoMod;
using UnityEngine;

using NinjaToolset;

public class patch_SaveManager : SaveManager
{
    public static bool AllowSaving = true;
    private void LateUpdate()
    {
        if (Inputs.Instance.Pressed("j"))
            AllowSaving = !AllowSaving;
    }

    public void PatchedSave(bool applySaveDelay)
    {
        if (AllowSaving)
            base.Save(applySaveDelay);
    }
}
