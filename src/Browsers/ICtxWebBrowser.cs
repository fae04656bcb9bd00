using System.Windows;

namespace Browsers
{
    /// <summary>
    /// A browser that the host shows in its window.
    /// </summary>
    public interface ICtxWebBrowser
    {
        UIElement GetUIElement { get; }
        void LoadURL(string url);
        void Refresh();
        void CloseBrowser();

        /// <summary>
        /// Hands an object to the page's script under the given name.
        /// </summary>
        void AddHostObject(string name, object hostObject);
    }
}
