/*
 * Outputs the smallest of its float inputs. Any change to a float input rescans every float input
 * that holds a value and writes the minimum to each float output. Inputs without a value are
 * ignored, and if none has a value the outputs stay unchanged.
 */
namespace SageInternal
{
    using UnityEngine;

    public class SageFloatMinNodeSlot : SageBaseNodeSlot
    {
        public SageFloatMinNodeSlot()
        {
        }

        static private SageFloatMinNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatMinNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatMin, new SageNodeSlotDefinition(new CreateNodeSlotDelegate(Create)));
        }

        override public SageNodeSlotType NodeSlotType { get { return SageNodeSlotType.FloatMin; } }

        override public void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            // Requires a non-null source. portIndex and value are not used; the result is
            // recomputed from all current input values.
            if (source.VariableType == SageVariableType.Float)
            {
                // Starting above every float, so inputs 1.5 and 2 give 1.5.
                float fMinFloat = float.MaxValue;
                int nValueCount = 0;
                for (int ii = 0; ii < Inputs.Count; ii++)
                {
                    if (Inputs[ii].VariableType == SageVariableType.Float)
                    {
                        if (Inputs[ii].Value != null)
                        {
                            // The unboxing cast needs each non-null input value to be a boxed
                            // float.
                            fMinFloat = Mathf.Min(fMinFloat, (float)Inputs[ii].Value);
                            nValueCount++;
                        }
                    }
                }
                // With no valued inputs, float.MaxValue is never written, so the previous outputs
                // remain.
                if (nValueCount > 0)
                {
                    for (int ii = 0; ii < Outputs.Count; ii++)
                    {
                        if (Outputs[ii].VariableType == SageVariableType.Float)
                        {
                            Outputs[ii].Value = fMinFloat;
                        }
                    }
                }
            }
        }

        override public void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            // Tops the slot up to two float inputs and one float output, creating only the ports
            // that are missing.
            if (Inputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }
            //create a second input used for future porting.
            if (Inputs.Count == 1)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }

            if (Outputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
            }

        }
    }
}
