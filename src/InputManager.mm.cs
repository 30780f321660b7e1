/*
 * Attaches the Inputs reader once the original input manager has started.
 */
using MonoMod;

using NinjaToolset;

public class patch_InputManager : InputManager
{
    private extern void orig_Start();

    private void Start()
    {
        orig_Start();
        gameObject.AddComponent<Inputs>();
    }
}
