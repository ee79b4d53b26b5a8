/*
 * Zenject signal that carries one string when fired.
 */
using Zenject;

public class PetNameEnterSignal : Signal<PetNameEnterSignal, string>
{
}
