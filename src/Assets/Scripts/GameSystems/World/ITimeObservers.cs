/// <summary>
/// Observer contracts for game time: a subject offers one Subscribe and Unsubscribe overload for
/// each of seconds, minutes, hours and days, and NotifyObservers takes the unit that elapsed,
/// matching the four single-method observer interfaces.
/// </summary>
public interface ISubjectTime
{
    void Subscribe(IObserverSecondsTime observer);
    void Subscribe(IObserverMinutesTime observer);
    void Subscribe(IObserverHoursTime observer);
    void Subscribe(IObserverDaysTime observer);
    void Unsubscribe(IObserverSecondsTime observer);
    void Unsubscribe(IObserverMinutesTime observer);
    void Unsubscribe(IObserverHoursTime observer);
    void Unsubscribe(IObserverDaysTime observer);
    void NotifyObservers(Enums.TimeUnit timeUnit);
}

public interface IObserverSecondsTime
{
    void NotifySecondHasPassed();
}

public interface IObserverMinutesTime
{
    void NotifyMinuteHasPassed();
}

public interface IObserverHoursTime
{
    void NotifyHourHasPassed();
}

public interface IObserverDaysTime
{
    void NotifyDayHasPassed();
}
