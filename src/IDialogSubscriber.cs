/// <summary>
/// Subscriber told when a dialog starts and ends, and when a speech starts or is passed.
/// </summary>
public interface IDialogSubscriber : ISubscriber
{
    void DialogStarted(Dialog dialog);
    void DialogEnded(Dialog dialog);
    void SpeechPassed(Speech passedSpeech);
    void SpeechStarted(Speech speech);
}
