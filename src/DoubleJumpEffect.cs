/// <summary>
/// Grants one extra jump while active: Initialize adds a jump and Dispose removes it, so the two
/// calls must stay paired.
/// </summary>
public class DoubleJumpEffect : PassiveEffect
{
    private PlayerController _controller;

    public DoubleJumpEffect(Character character)
    {
        _controller = character.GetComponent<PlayerController>();
    }

    public override void Initialize()
    {
        _controller.AddJump();
    }

    public override void Dispose()
    {
        _controller.SubtractJump();
    }
}
