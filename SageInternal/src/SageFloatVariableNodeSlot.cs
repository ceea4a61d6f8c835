/*
 * Binds one library float variable to the slot's single float output port and publishes the
 * variable's NormalizedValue, not its raw value. ReadFromConfig looks up a stored GUID in
 * Library.Variables and assigns the result through the FloatVariable setter, which moves the
 * change subscription to the new variable. A change handler is attached only while the graph is
 * not Stopped. Init, PostInit, ReadFromConfig and the change handler each copy the current value
 * into port 0.
 */
using UnityEngine;
using System;

namespace SageInternal
{
  /// <summary>
  /// SageFloatVariableNodeSlot - This is the underpinning of a float variable output from Sage.
  /// This class does all of the  behind the scenes work.
  /// </summary>
  public class SageFloatVariableNodeSlot : SageBaseNodeSlot
  {
    /// <summary>
    /// Init and EnsureAllPortsCreated each add at most one port, so the value port always sits at
    /// index 0.
    /// </summary>
    private const int mc_nValueOutputPortIndex    = 0;

    /// <summary>
    /// ReadFromConfig uses this as the fallback GUID when the config has no entry.
    /// </summary>
    private Guid m_oFloatVariableGuid             = Guid.Empty;
    private ISageFloatVariable m_oFloatVariable   = null;
    /// <summary>
    /// Non-null only while subscribed to m_oFloatVariable.OnChanged; CreateDelegate and
    /// DestroyDelegate test it to avoid subscribing twice.
    /// </summary>
    private OnSageVariableChangedDelegate m_oOnChangedDelegate = null;

    public SageFloatVariableNodeSlot()
    {
    }

    private static SageFloatVariableNodeSlot Create(SageNodeSlotConfig nodeConfig)
    {
      return new SageFloatVariableNodeSlot();
    }

    public static void Register()
    {
      SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatVariable, new SageNodeSlotDefinition(Create));
    }

    /// <summary>
    /// Write-only; assigning null unbinds the slot.
    /// </summary>
    public ISageFloatVariable FloatVariable
    {
      set
      {         
        if(m_oFloatVariable != value)
        {
          // The handler comes off the old variable before the field is replaced, so the old
          // variable stops writing to this port.
          if(m_oFloatVariable != null)
          {
            DestroyDelegate();
            m_oFloatVariable = null;
            m_oFloatVariableGuid = Guid.Empty;
          }
            
          m_oFloatVariable = value;
          if(m_oFloatVariable != null)
          {
            m_oFloatVariableGuid = m_oFloatVariable.Guid;
            CreateDelegate();
          }
        }
      }
    }

    public override SageNodeSlotType NodeSlotType
    {
      get
      {
        return SageNodeSlotType.FloatVariable;
      }
    }

    public override void Init()
    {
      base.Init();

      SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
    }

    /// <summary>
    /// Calls DestroyDelegate first, so repeated calls leave at most one handler. It subscribes only
    /// when a variable is set and the graph exists and is not Stopped. It then pushes the current
    /// normalized value, so the port is right before the first change event.
    /// </summary>
    protected void CreateDelegate()
    {
      DestroyDelegate();

      if(m_oFloatVariable != null && m_oOnChangedDelegate == null && Graph != null && Graph.Status != SageStatus.Stopped)
      {
        m_oOnChangedDelegate = new OnSageVariableChangedDelegate(OnVariableChanged);
        m_oFloatVariable.OnChanged += m_oOnChangedDelegate;

        if(Outputs.Count > 0)
        {
          Outputs[mc_nValueOutputPortIndex].Value = m_oFloatVariable.NormalizedValue;
        }
      }
    }

    protected void DestroyDelegate()
    {
      if(m_oFloatVariable != null && m_oOnChangedDelegate != null)
      {
        m_oFloatVariable.OnChanged -= m_oOnChangedDelegate;
        m_oOnChangedDelegate = null;
      }
    }

    public override void EnsureAllPortsCreated()
    {
      base.EnsureAllPortsCreated();

      if(Outputs.Count == 0)
      {
        SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
      }
    }

    public override void PostInit()
    {
      base.PostInit();

      if(Graph.Status != SageStatus.Stopped)
      {
        if(Outputs.Count > 0 && m_oFloatVariable != null)
        {
          Outputs[mc_nValueOutputPortIndex].Value = m_oFloatVariable.NormalizedValue;
        }
      }
    }

    /// <summary>
    /// The passed value is ignored; the port is refreshed from NormalizedValue to match what
    /// CreateDelegate and PostInit write.
    /// </summary>
    public void OnVariableChanged(SageVariableType variableType, object value)
    {
      if(Graph.Status != SageStatus.Stopped)
      {       
        if(Outputs.Count > 0 && m_oFloatVariable != null)
        {
          Outputs[mc_nValueOutputPortIndex].Value = m_oFloatVariable.NormalizedValue;
        }
      }
    }

    /// <summary>
    /// The handler is attached on Starting or Active and removed on Stopped, so a stopped graph gets
    /// no change callbacks.
    /// </summary>
    public override void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
    {
      base.OnGraphStatusChanged(oldStatus, newStatus);

      if(newStatus == SageStatus.Starting || newStatus == SageStatus.Active)
      {
        if(m_oOnChangedDelegate == null)
        {
          CreateDelegate();
        }
      }

      if(newStatus == SageStatus.Stopped)
      {
        DestroyDelegate();
      } 
    }

    public override void ReadFromConfig(SageNodeSlotConfig config)
    {
      base.ReadFromConfig(config);

      // The old variable's handler is removed, then the field cleared directly so the FloatVariable
      // setter below sees a change and subscribes.
      DestroyDelegate();
      m_oFloatVariable = null;
      m_oFloatVariableGuid = new Guid(Config.Strings.Get("VariableGuid", m_oFloatVariableGuid.ToString()));
      if(m_oFloatVariableGuid != Guid.Empty && Library != null)
      {
        // Linear scan in which the first float variable with a matching GUID wins; with no match,
        // or an empty GUID, the slot stays unbound and the port keeps its old value.
        for(int i = 0; i < Library.Variables.Count; ++i)
        {
          if(Library.Variables[i] is ISageFloatVariable && Library.Variables[i].Guid == m_oFloatVariableGuid)
          {
            FloatVariable = Library.Variables[i] as ISageFloatVariable; 
            break;
          }
        }
      }

      if(Graph.Status != SageStatus.Stopped)
      {
        if(Outputs.Count > 0 && m_oFloatVariable != null)
        {
          Outputs[mc_nValueOutputPortIndex].Value = m_oFloatVariable.NormalizedValue;
        }
      }

    }
  }
}
