/*
 * Declares the enumerations and delegate types shared across the SageInternal namespace, with no
 * logic or state. Each enum is numbered implicitly from zero in declaration order, so inserting or
 * reordering members shifts the integer value of every later member.
 */
using System;

using UnityEngine;

namespace SageInternal {
  /// <summary>
  /// None is value 0, so a default or unassigned SageVariableType reads as None.
  /// </summary>
  public enum SageVariableType
  {
    None,
    Integer,
    Float,
    Bool,
    String,
    Vector2,
    Vector3,
    Vector4,
    Color,
    Input
  }

  /// <summary>
  /// Starting is value 0, so a default SageStatus is Starting rather than Stopped or Invalid.
  /// </summary>
  public enum SageStatus
  {
    Starting,
    Active,
    Stopping,
    Stopped,
    Invalid
  }

  public enum SageGraphType
  {
    Base,
    Blend,
    State
  }

  public enum SageNodeType
  {
    Base,
    FloatVariable,
    AnimationClip,
    FloatBlend,
    BlendGraphState,
    AnimListState,
    FloatMin,
    FloatMax,
    ConditionState,
    Trigger,
    DirectionBlend,
    StateMachineState,
    ParallelStateMachineState,
  }

  /// <summary>
  /// The like-named members here do not share integer values with SageNodeType. The extra
  /// FloatBlendController, FloatBlendEntry and AnimListStateCollection entries shift later members,
  /// so FloatMin is 6 in SageNodeType but 8 here.
  /// </summary>
  public enum SageNodeSlotType
  {
    Base,
    FloatVariable,
    AnimationClip,
    FloatBlendController,
    FloatBlendEntry,
    BlendGraphState,
    AnimListState,
    AnimListStateCollection,
    FloatMin,
    FloatMax,
    ConditionState,
    Trigger,
    DirectionBlend,
    StateMachineState,
    ParallelStateMachineState,
  }

  public enum SageNodePortDirection
  {
    Input,
    Output
  }

  /// <summary>
  /// Base is the only member, so every value of this type is 0.
  /// </summary>
  public enum SageNodePortType
  {
    Base
  }

  public enum SageNodeLinkType
  {
    Base
  }

  public enum SageInputType
  {
    Button,
    Axis,
    Stick
  }

  /// <summary>
  /// The value arrives as object, so value-type values such as floats or vectors are boxed, and a
  /// handler must cast according to variableType.
  /// </summary>
  public delegate void OnSageVariableChangedDelegate( SageVariableType variableType, object value );
  public delegate void VariableAddedDelegate(ISageVariable variable);
  public delegate void VariableRemovedDelegate(ISageVariable variable);
  public delegate void NodeAddedDelegate(ISageNode node);
  public delegate void NodeRemovedDelegate(ISageNode node);
  public delegate void NodeSlotAddedDelegate(ISageNodeSlot nodeSlot);
  public delegate void NodeSlotRemovedDelegate(ISageNodeSlot nodeSlot);
  public delegate void NodePortAddedDelegate(ISageNodePort nodePort);
  public delegate void NodePortRemovedDelegate(ISageNodePort nodePort);
  public delegate void NodeLinkAddedDelegate(ISageNodeLink nodeLink);
  public delegate void NodeLinkRemovedDelegate(ISageNodeLink nodeLink);
  public delegate void LibraryAddedDelegate(ISageLibrary library);
  public delegate void LibraryRemovedDelegate(ISageLibrary library);

  public delegate ISageLibrary RequestLibraryDebugStartDelegate(SageLibraryAsset libraryAsset, ISageLibrary library);
  public delegate bool RequestLibraryDebugStopDelegate(SageLibraryAsset libraryAsset, ISageLibrary library);
}
