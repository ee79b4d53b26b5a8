namespace com.calnero.requirements
{
    /// <summary>
    /// Decides whether a requirement is met; the game binds its own controller.
    /// </summary>
    public interface IRequirementController
    {
        bool CheckRequirement(Requirement requirement);
    }
}
