/*
 * Zenject signal that carries one string when fired.
 */
using Zenject;

public class NameEnterSignal : Signal<NameEnterSignal, string>
{
}
