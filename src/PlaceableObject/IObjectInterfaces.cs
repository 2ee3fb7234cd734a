/// <summary>
/// Small contracts for game objects: pooling with initialize, launch and reset calls, world click
/// data, a demolition check and optional naming.
/// </summary>
public interface IPoolableObject
{
    Enums.ObjectPoolType ObjectPoolType { get; }
    void Initialize();
    void Launch();
    void Reset();
}

public interface IGameWorldClickHandler
{
    bool DoesGameObjectExist();
    GameWorldClickData GetGameWorldClickData();
}

public interface IRemovableObject
{
    bool CanDemolish();
}

public interface INameableObject
{
    string ObjectName { get; set; }
    bool IsNameable { get; }
}
