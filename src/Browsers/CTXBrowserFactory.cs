using System;

namespace Browsers
{
    /// <summary>
    /// Creates the browsers that the host shows.
    /// </summary>
    public class CTXBrowserFactory
    {
        public ICtxWebBrowser GetBrowser(IBrowserEnvironment browserEnvironment, string name, Action newBrowserVersionAvailable)
        {
            return new CtxWebBrowser(browserEnvironment, name, newBrowserVersionAvailable);
        }
    }
}
