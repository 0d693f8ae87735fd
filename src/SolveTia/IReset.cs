namespace SolveTia
{
    /// <summary>
    /// A pooled inspector element that clears its state before going back to the pool.
    /// </summary>
    public interface IReset
    {
        void ResetToDefaults();
    }
}
