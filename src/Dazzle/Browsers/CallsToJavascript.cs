using Browsers;

namespace Dazzle.Browsers
{
    /// <summary>
    /// The host's calls into the page. None is made yet: it holds the browser.
    /// </summary>
    public class CallsToJavascript
    {
        private readonly ICtxWebBrowser _browser;

        public CallsToJavascript(ICtxWebBrowser browser)
        {
            _browser = browser;
        }
    }
}
