/// <summary>
/// Observer interfaces for two events, placement and building: observers subscribe to a subject and
/// receive NotifyOnPlaced or NotifyOnBuild when the subject notifies.
/// </summary>
public interface ISubjectOnPlaced
{
    void SubscribeToPlaced(IObserverOnPlaced observer);
    void UnsubscribeFromPlaced(IObserverOnPlaced observer);
    void NotifyObserversOnPlaced();
}

public interface IObserverOnPlaced
{
    void NotifyOnPlaced();
}

public interface ISubjectOnBuild
{
    void SubscribeToBuild(IObserverOnBuild observer);
    void UnsubscribeFromBuild(IObserverOnBuild observer);
    void NotifyObserversOnBuild();
}

public interface IObserverOnBuild
{
    void NotifyOnBuild();
}
