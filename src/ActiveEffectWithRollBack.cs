/// <summary>
/// Stores the character, input controller and cooldown length that active effects share;
/// rollbackPercent can be read by anyone but set only by subclasses.
/// </summary>
public class ActiveEffectWithRollBack : ActiveEffect
{
    protected Character _character;

    protected InputController _input;

    protected float rollback;

    public float rollbackPercent { get; protected set; }

    public ActiveEffectWithRollBack(Character character, InputController controller, float rollback)
    {
        _character = character;
        _input = controller;
        this.rollback = rollback;
    }
}
