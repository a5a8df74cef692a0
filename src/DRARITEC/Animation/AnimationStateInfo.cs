/*
 * One node of an animator's state tree as the backup tool sees it: the full dotted name of a state or
 * sub-state machine ("Layer.SubMachine.State") and, for a sub-state machine, the nodes inside it.
 */
namespace DRARITEC.Animation
{
    using System.Collections.Generic;

    public class AnimationStateInfo
    {
        public string FullName;

        /// <summary>The nodes inside a sub-state machine; null for a state.</summary>
        public List<AnimationStateInfo> Child;
    }
}
