using UnityEngine;

namespace SageInternal
{
  /// <summary>
  /// SageMixingTransform - This class is used to store access to the 
  /// mixing transforms for state machine mixing states.
  /// </summary>
  public struct SageMixingTransfrom
  {
    /// <summary>
    /// Recursive marks whether children of the transform are included along with it.
    /// </summary>
    public Transform m_oTransform;
    public bool m_bRecursive;
    
    public SageMixingTransfrom(Transform transform, bool recursive)
    {
      m_oTransform = transform;
      m_bRecursive = recursive;
    }
  }
  
  /// <summary>
  /// SageMixingTransformConfig - This class is used for serializing mixing transforms
  /// and asset bundling.
  /// </summary>
  public class SageMixingTransfromConfig
  {
    /// <summary>
    /// The transform is stored by name rather than reference so it can be serialized and used in
    /// asset bundles.
    /// </summary>
    public string m_szName;
    public bool m_bRecursive;
    
    public SageMixingTransfromConfig(string name, bool recursive)
    {
      m_szName = name;
      m_bRecursive = recursive;
    }
  }
}
