/*
 * Contract for a handler invoked through MouseDown, which takes no arguments.
 */
namespace CamInteractions
{
    public interface IMouseDownInteraction
    {
        void MouseDown();
    }
}
