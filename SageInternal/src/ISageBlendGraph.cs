/*
 * Declares the blend graph: graph members plus a wrap mode and switchable animation sync with
 * readable sync speed and time.
 */
using UnityEngine;

namespace SageInternal
{
    public interface ISageBlendGraph : ISageConfigOwner, ISageGraph
    {
        WrapMode WrapMode { get; set; }
        bool SyncAnims { get; set; }
        float SyncNormalizedSpeed { get; }
        float SyncNormalizedTime { get; }
    }
}
