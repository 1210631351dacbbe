/// <summary>
/// Contract with two parameterless calls, Enter and Exit, returning nothing.
/// </summary>
public interface IMap
{
    void Enter();

    void Exit();
}
