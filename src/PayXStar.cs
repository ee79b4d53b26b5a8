/*
 * Task type that derives from TaskBase and adds no members or overrides.
 */
using com.calnero.core.objective;


public class PayXStar : TaskBase
{
}
