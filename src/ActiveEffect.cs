/// <summary>
/// Base for input-driven effects; it adds no members beyond Effect.
/// </summary>
public abstract class ActiveEffect : Effect
{
}
