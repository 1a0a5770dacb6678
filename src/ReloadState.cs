/// <summary>
/// Shooter state that starts a reload on entry and returns to RunToPlayer once ammoCount is above
/// zero.
/// </summary>
public class ReloadState : BaseState
{
    private Shooter _shooter;

    public ReloadState(Shooter shooter)
    {
        _shooter = shooter;
    }

    public override void Enter()
    {
        _shooter.Reload();
    }

    public override void Update()
    {
        if(_shooter.ammoCount > 0)
        {
            fsm.SetState<RunToPlayer>();
        }
    }
}
