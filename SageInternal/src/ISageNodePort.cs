/*
 * Declares a port inside a node slot, with a type, a direction, a variable type, an object value
 * and a list of links. It is built from a port config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
    public interface ISageNodePort : ISageConfigOwner
    {
        Guid Guid { get; }

        void ReadFromConfig(SageNodePortConfig config);

        ISageNodeSlot Parent { get; set; }

        SageNodePortType PortType { get; }
        SageNodePortDirection PortDirection { get; }
        SageVariableType VariableType { get; }

        object Value { get; set; }
        List<ISageNodeLink> Links { get; }

        /// <summary>
        /// CanLink, AddLink and GetLink are separate calls: one checks whether a link to a target
        /// is possible, one adds a link and returns a bool, and one looks up the link to a target
        /// port.
        /// </summary>
        bool CanLink(ISageNodePort target);
        bool AddLink(ISageNodeLink link);
        ISageNodeLink GetLink(ISageNodePort target);

        void Init();
        void PostInit();
        void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus);

        bool IsActive();
    }
}
