/// <summary>
/// Base of the game's services: a component found through Instance like a MonoSingleton, reached
/// as MonoService&lt;T&gt;.Instance.
/// </summary>
public abstract class MonoService<T> : MonoSingleton<T> where T : MonoService<T>
{
}
