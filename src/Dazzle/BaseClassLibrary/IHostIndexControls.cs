using System.Windows;

namespace Dazzle.BaseClassLibrary
{
    /// <summary>
    /// The host window's grid, handed in by the host program.
    /// </summary>
    public interface IHostIndexControls
    {
        void InitialiseViewProperties(UIElement element, Visibility visibility, bool isModal);
        void AddElementToGrid(UIElement element, Grids grid);
        void RemoveElementFromGrid(Grids grid);
    }
}
