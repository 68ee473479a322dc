namespace Synovik.Core.Props.Enemies
{
    /// <summary>
    /// How the inspector shows a DrawIf field whose condition fails.
    /// </summary>
    public enum DisablingType
    {
        ReadOnly,
        DontDraw,
    }
}
