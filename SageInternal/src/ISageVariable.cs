/*
 * Declares a named variable with a Guid whose parent library can be set, read from a config,
 * raising OnChanged and taking lifecycle and update calls.
 */
using System;

namespace SageInternal
{
    public interface ISageVariable : ISageConfigOwner
    {
        Guid Guid { get; }
        void ReadFromConfig(SageVariableConfig config);
        SageVariableType VariableType { get; }
        string Name { get; }
        ISageLibrary Parent { set; }
        event OnSageVariableChangedDelegate OnChanged;
        void Init();
        void PostInit();
        void Update(float deltaTime);
    }
}
