/// <summary>
/// Base for effects that act without player input; it adds no members.
/// </summary>
public abstract class PassiveEffect : Effect
{

}
