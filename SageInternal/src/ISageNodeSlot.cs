/*
 * Declares the contract for a slot that belongs to a parent node, reads its settings from a slot
 * config, holds input and output port lists, and receives lifecycle, graph-status and per-frame
 * update calls.
 */
using System.Collections.Generic;

namespace SageInternal
{
    public interface ISageNodeSlot : ISageConfigOwner
    {
        void ReadFromConfig(SageNodeSlotConfig config);
        ISageEditorNodeSlot Editor { set; }
        ISageNode Parent { get; set; }
        ISageGraph Graph { get; }
        ISageLibrary Library { get; }
        SageNodeSlotType NodeSlotType { get; }
        List<ISageNodePort> Inputs { get; }
        List<ISageNodePort> Outputs { get; }
        void OnInputValueChanged(ISageNodePort source, int portIndex, object value);
        void Init();
        void PostInit();
        void EnsureAllPortsCreated();
        void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus);
        bool IsActive();
        void Update(float deltaTime);
        /// <summary>
        /// Returns a bool, so an implementer can report whether the port was added.
        /// </summary>
        bool AddPort(ISageNodePort port);
    }
}
