// Stands in for MonoMod: a small patcher on Mono.Cecil.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace MonoMod
{
    public class MonoModder
    {
        public ModuleDefinition Module;
        public Action<MonoModder> PostProcessors;
        Dictionary<TypeDefinition, TypeDefinition> types = new Dictionary<TypeDefinition, TypeDefinition>();
        List<(MethodDefinition, MethodDefinition)> bodies = new List<(MethodDefinition, MethodDefinition)>();

        public static void Main(string[] args)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            MonoModder modder = new MonoModder { Module = ModuleDefinition.ReadModule(args[0]) };
            foreach (string mod in Directory.GetFiles(dir, Path.GetFileNameWithoutExtension(args[0]) + ".*.mm.dll"))
                modder.Patch(mod);
            modder.PostProcessors?.Invoke(modder);
            modder.Module.Write(Path.Combine(dir, "MONOMODDED_" + Path.GetFileName(args[0])));
        }

        void Patch(string path)
        {
            types.Clear();
            bodies.Clear();
            InlineRT.MonoModRule.Modder = this;
            Type rules = Assembly.LoadFrom(path).GetType("MonoMod.MonoModRules");
            if (rules != null)
                RuntimeHelpers.RunClassConstructor(rules.TypeHandle);
            foreach (TypeDefinition type in ModuleDefinition.ReadModule(path).Types.Where(t => t.FullName != "MonoMod.MonoModRules"))
                Declare(type, null);
            foreach (KeyValuePair<TypeDefinition, TypeDefinition> pair in types)
                DeclareMembers(pair.Key, pair.Value);
            foreach ((MethodDefinition from, MethodDefinition to) in bodies)
                CopyBody(from, to);
        }

        void Declare(TypeDefinition type, TypeDefinition parent)
        {
            // The patch_ name is looked up without a namespace, so only top-level types of the
            // global namespace match; MonoMod keeps the namespace when it strips the prefix.
            TypeDefinition target = Module.GetType(type.Name.StartsWith("patch_") ? type.Name.Substring(6) : type.FullName);
            if (target == null)
            {
                target = new TypeDefinition(type.Namespace, type.Name, type.Attributes);
                (parent?.NestedTypes ?? Module.Types).Add(target);
            }
            types[type] = target;
            foreach (TypeDefinition nested in type.NestedTypes)
                Declare(nested, target);
        }

        void DeclareMembers(TypeDefinition from, TypeDefinition to)
        {
            bool added = to.BaseType == null && from.BaseType != null;
            if (added)
            {
                to.BaseType = Relink(from.BaseType);
                foreach (InterfaceImplementation implementation in from.Interfaces)
                    to.Interfaces.Add(new InterfaceImplementation(Relink(implementation.InterfaceType)));
            }
            foreach (FieldDefinition field in from.Fields.Where(f => !to.Fields.Any(g => g.Name == f.Name)))
                to.Fields.Add(new FieldDefinition(field.Name, field.Attributes, Relink(field.FieldType)));
            foreach (MethodDefinition method in from.Methods.Where(m => m.RVA != 0 && (added || m.Name != ".ctor")))
            {
                MethodDefinition old = to.Methods.FirstOrDefault(m => m.Name == method.Name);
                if (old != null && from.Methods.Any(m => m.Name == "orig_" + method.Name))
                    old.Name = "orig_" + old.Name;
                else if (old != null)
                    to.Methods.Remove(old);
                MethodDefinition clone = new MethodDefinition(method.Name, method.Attributes, Relink(method.ReturnType));
                clone.ImplAttributes = method.ImplAttributes;
                foreach (ParameterDefinition parameter in method.Parameters)
                {
                    parameter.ParameterType = Relink(parameter.ParameterType);
                    clone.Parameters.Add(parameter);
                }
                to.Methods.Add(clone);
                bodies.Add((method, clone));
            }
        }

        void CopyBody(MethodDefinition from, MethodDefinition to)
        {
            foreach (MethodReference overridden in from.Overrides)
                to.Overrides.Add(Relink(overridden));
            to.Body.InitLocals = from.Body.InitLocals;
            foreach (VariableDefinition variable in from.Body.Variables)
            {
                variable.VariableType = Relink(variable.VariableType);
                to.Body.Variables.Add(variable);
            }
            foreach (Instruction instruction in from.Body.Instructions)
            {
                instruction.Operand = instruction.Operand switch
                {
                    TypeReference type => Relink(type),
                    MethodReference method => Relink(method),
                    FieldReference field => Relink(field),
                    _ => instruction.Operand
                };
                to.Body.Instructions.Add(instruction);
            }
        }

        TypeReference Relink(TypeReference type)
        {
            switch (type)
            {
                case GenericParameter:
                    return type;
                case TypeDefinition definition:
                    return types[definition];
                case ArrayType array:
                    return new ArrayType(Relink(array.ElementType), array.Rank);
                case GenericInstanceType generic:
                    GenericInstanceType instance = new GenericInstanceType(Relink(generic.ElementType));
                    foreach (TypeReference argument in generic.GenericArguments)
                        instance.GenericArguments.Add(Relink(argument));
                    return instance;
            }
            return type.Scope.Name == Module.Assembly.Name.Name ? Module.GetType(type.FullName) : Module.ImportReference(type);
        }

        MethodReference Relink(MethodReference method)
        {
            if (method is GenericInstanceMethod generic)
            {
                GenericInstanceMethod instance = new GenericInstanceMethod(Relink(generic.ElementMethod));
                foreach (TypeReference argument in generic.GenericArguments)
                    instance.GenericArguments.Add(Relink(argument));
                return instance;
            }
            if (Relink(method.DeclaringType) is TypeDefinition definition)
                return definition.Methods.First(m => m.Name == method.Name && m.Parameters.Count == method.Parameters.Count);
            return Module.ImportReference(method);
        }

        FieldReference Relink(FieldReference field)
        {
            TypeReference type = Relink(field.DeclaringType);
            if (type is TypeDefinition definition)
                return definition.Fields.First(f => f.Name == field.Name);
            return new FieldReference(field.Name, Relink(field.FieldType), type);
        }
    }
}

namespace MonoMod.InlineRT
{
    public static class MonoModRule
    {
        public static MonoModder Modder;
    }
}

namespace MonoMod.Cil
{
    public class ILContext(MethodDefinition method)
    {
        public MethodDefinition Method = method;
    }

    public class ILCursor(ILContext context)
    {
        int index;

        public void Emit(OpCode opcode, FieldReference field) => context.Method.Body.Instructions.Insert(index++, Instruction.Create(opcode, field));
        public void Emit(OpCode opcode, Instruction target) => context.Method.Body.Instructions.Insert(index++, Instruction.Create(opcode, target));
    }
}
