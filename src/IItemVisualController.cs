/*
 * Contract for applying a SetItemVisualState command, returning an RSG promise callers can chain
 * on.
 */
using RSG;

public interface IItemVisualController
{
    IPromise ExecuteCommand(SetItemVisualState command);
}
