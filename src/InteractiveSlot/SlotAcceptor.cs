using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace InteractiveSlot
{
    /// <summary>
    /// Base slot that requires a Collider and by default accepts any item: it notifies the item and
    /// returns true.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public abstract class SlotAcceptor : SceneObject
    {
        public virtual bool Accept(IAcceptable acceptable)
        {
            acceptable.Accept();
            return true;
        }
    }
}
