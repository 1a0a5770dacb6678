/*
 * A pointer-enter contract with a single method, separate from IInteract.
 */
namespace CamInteractions
{
    public interface IInteractorEnter
    {
        void OnPointerEnter();
    }
}
