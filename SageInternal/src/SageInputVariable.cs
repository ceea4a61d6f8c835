/*
 * A float variable fed on each Update from Unity's Input API. A button gives 0 or 1, an axis gives
 * its raw value, and a stick gives a heading in degrees built from two axes. ReadFromConfig loads
 * the kind, names and threshold, then sets Min and Max to suit that kind.
 */
using System;

using UnityEngine;

namespace SageInternal
{
  public class SageInputVariable : SageFloatVariable
  {
    private SageInputType m_eInputType 	= SageInputType.Axis;
    private string m_szInputName1		  = "";
    private string m_szInputName2		  = "";
    private float m_fThreshold  		  = 0.1f;
    
    public SageInputVariable()
    {
    }
    
    public SageInputType InputType
    {
      get { return m_eInputType; }
      set { m_eInputType = value; }       
    }
    
    public string InputName1
    {
      get { return m_szInputName1; }
      set { m_szInputName1 = value; }
    }
    
    public string InputName2
    {
      get { return m_szInputName2; }
      set { m_szInputName2 = value; }     
    }
    
    public float Threshold
    {
      get { return m_fThreshold; }
      set { m_fThreshold = value; }     
    }
    
    public override SageVariableType VariableType
    {
      get
      {
        return SageVariableType.Input;
      }
    }
    
    /// <summary>
    /// Input is read only while playing, and an empty input name leaves Value unchanged;
    /// base.Update runs in every case.
    /// </summary>
    public override void Update(float deltaTime)
    {
			if( Application.isPlaying == true )
			{
				switch( m_eInputType )
				{
				case SageInputType.Button :
				{
					if( m_szInputName1.Length > 0 )
					{
						Value = Input.GetButton( m_szInputName1 )?1.0f:0.0f;
					}
				} break;
				
				case SageInputType.Axis :
				{
					if( m_szInputName1.Length > 0 )
					{
						Value = Input.GetAxis(m_szInputName1);
					}
				} break;
				
				case SageInputType.Stick :
				{
					if( m_szInputName1.Length > 0 && m_szInputName2.Length > 0 )
					{
						Vector2 oAxis = new Vector2(Input.GetAxis( m_szInputName1 ), Input.GetAxis( m_szInputName2 ));
              
						// Below Threshold the stick is in its dead zone and Value keeps the last
						// heading.
						if(!Application.isPlaying && SageFactory.LibraryDebugActive || oAxis.magnitude >= Threshold)
						{
							Value = GetDirectionFromAxis(oAxis);
						}
					}
				} break;
				}
			}
      
      base.Update(deltaTime);
    }
    
    /// <summary>
    /// Returns 0 at rest, otherwise degrees clockwise from +y. For (1,1) the swap gives
    /// (0.707,0.707), Atan(1) is PI/4, and PI - (PI/4 + PI/2) = PI/4, giving 45. For (-1,-1) the
    /// same steps give PI/4, then y &lt; 0 subtracts PI, giving -135.
    /// </summary>
    public float GetDirectionFromAxis(Vector2 axis)
    {
      if(axis == Vector2.zero)
      {
        return(0.0f);          
      }
      
      axis.Normalize();
        
      float fTemp = axis.x;
      axis.x = axis.y;
      axis.y = fTemp;
      
      float fAtan = Mathf.Atan(axis.x / axis.y);
      float fRet = Mathf.PI - (fAtan + (Mathf.PI * 0.5f));
      
      if(axis.y < 0.0f)
      {
        fRet -= Mathf.PI;
      }
        
      return(Mathf.Rad2Deg * fRet);
    }

    public override void ReadFromConfig(SageVariableConfig config)
    {
      base.ReadFromConfig(config);
      
      InputType = (SageInputType)Config.Ints.Get("InputType", (int)InputType);
      InputName1 = Config.Strings.Get("InputName1", InputName1);
      InputName2 = Config.Strings.Get("InputName2", InputName2);
      Threshold = Config.Floats.Get("Threshold", Threshold);

      // These ranges match what Update produces: 0..1 for a button, -1..1 for an axis and
      // -180..180 degrees for a stick.
      DefaultValue = 0.0f;
      switch(InputType)
      {
      case SageInputType.Button :
      {
        Min = 0.0f;
        Max = 1.0f;
      } break;
      case SageInputType.Axis :
      {
        Min = -1.0f;
        Max = 1.0f;
      } break;
      case SageInputType.Stick :
      {
        Min = -180.0f;
        Max = 180.0f;
      } break;
      }
    }
  }
}
