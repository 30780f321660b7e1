/*
 * Injects a guard at the start of SaveManager.Save after patching, so the method does nothing
 * while the static AllowSaving flag is false.
 */
using Mono.Cecil;
using MonoMod.InlineRT;
using System.Linq;

namespace MonoMod {
    /// <summary>
    /// A static class containing any rules to apply to the current user assembly during relinking.
    /// </summary>
    static class MonoModRules {

        static MonoModRules() {
            // Registering here makes PostProcess run once the patch types have been merged.
            MonoModRule.Modder.PostProcessors += PostProcess;
        }

        static void HookSaves(MonoModder modder) {
            TypeDefinition savetype = modder.Module.Types.First(tdf => tdf.Name == "SaveManager");
            MethodDefinition savemeth = savetype.Methods.First(mdf => mdf.Name == "Save");
            FieldDefinition allowfield = savetype.Fields.First(fdf => fdf.Name == "AllowSaving");
            MonoMod.Cil.ILCursor cursor = new MonoMod.Cil.ILCursor(new MonoMod.Cil.ILContext(savemeth));
            cursor.Emit(Mono.Cecil.Cil.OpCodes.Ldsfld, allowfield);
            // A new cursor starts before the first instruction; the branch jumps to the body's
            // last instruction when the flag is false.
            cursor.Emit(Mono.Cecil.Cil.OpCodes.Brfalse,
                        savemeth.Body.Instructions[savemeth.Body.Instructions.Count - 1]);
        }

        static void PostProcess(MonoModder modder){
            HookSaves(modder);
        }
    }
}
