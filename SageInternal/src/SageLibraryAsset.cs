/*
 * Serializable asset that holds a hidden library config and a template Animation shown in the
 * inspector.
 */
using System;
using UnityEngine;
using SageInternal;

[Serializable]
public class SageLibraryAsset : ScriptableObject
{
    [SerializeField]
    [HideInInspector]
    public SageLibraryConfig Config;
    [SerializeField]
    public Animation TemplateAnimation;
}
