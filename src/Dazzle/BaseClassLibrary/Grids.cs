namespace Dazzle.BaseClassLibrary
{
    /// <summary>
    /// The grids of the host window.
    /// </summary>
    public enum Grids
    {
        CENTRE
    }
}
