namespace RalraTo
{
    /// <summary>
    /// A catalogue of the virtual items VirtualStorage keeps.
    /// </summary>
    public interface IVirtualAssets
    {
        VirtualItem[] GetVirtualItems();
    }
}
