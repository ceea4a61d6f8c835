/*
 * Declares a graph node, built from a node config, that owns a list of slots and points back to
 * its parent graph. Slots are added and removed through methods that return a bool. The node takes
 * part in the Init and PostInit steps, status changes and per-frame updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
    public interface ISageNode : ISageConfigOwner
    {
        Guid Guid { get; }

        void ReadFromConfig(SageNodeConfig config);

        ISageEditorNode Editor { set; }
        ISageGraph Parent { get; set; }

        List<ISageNodeSlot> Slots { get; }

        SageNodeType NodeType { get; }

        bool AddSlot(ISageNodeSlot slot);
        bool RemoveSlot(ISageNodeSlot slot);

        void Init();
        void PostInit();
        void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus);

        bool IsActive();

        void Update(float deltaTime);
    }
}
