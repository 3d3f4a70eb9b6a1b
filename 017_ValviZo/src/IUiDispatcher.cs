/*
 * Runs work through Invoke overloads that take no argument, an Action, or a Func returning int or
 * bool.
 */
using System;

public interface IUiDispatcher
{
    bool Invoke();

    void Invoke(Action action);

    int Invoke(Func<int> function);

    bool Invoke(Func<bool> function);
}
