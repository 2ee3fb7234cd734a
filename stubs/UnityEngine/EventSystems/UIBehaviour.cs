// Stand-in for Unity's UI base component (UnityEngine.EventSystems.UIBehaviour).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
