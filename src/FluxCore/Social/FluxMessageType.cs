/*
 * Gives the kind of a message between players, as passed to MessageSent.
 */
namespace FluxCore.Social
{
    public enum FluxMessageType
    {
        GIFT,
        GIFTREQUEST
    }
}
