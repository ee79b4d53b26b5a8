/*
 * Zenject signal carrying one bool; CutsceneManager fires true as a cutscene starts and false once
 * it ends.
 */
using Zenject;

public class CutsceneSignal : Signal<CutsceneSignal, bool>
{
}
