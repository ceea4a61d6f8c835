/*
 * Declares the one callback an editor-side port gets when its value changes.
 */
using UnityEngine;

namespace SageInternal
{
    public interface ISageEditorNodePort
    {
        void OnValueChanged();
    }
}
