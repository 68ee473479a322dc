namespace Synovik.Meta
{
    /// <summary>
    /// An asset that MetaEntityManager files under its meta ID.
    /// </summary>
    public interface IHasMetaID
    {
        int InfoID { get; }
    }
}
