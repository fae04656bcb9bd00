using Browsers;
using Dazzle.BaseClassLibrary;
using Dazzle.Browsers;
using System.Collections.Generic;

namespace AccountConfig
{
    /// <summary>
    /// Turns the page's account configuration module on. The project holds no account setting, so its init
    /// data is empty and it holds nothing to release.
    /// </summary>
    public class AccountConfigController : IAccountConfigController
    {
        public AccountConfigController(IHostIndexControls wpfRoot, ICtxWebBrowser mainView, CallsToJavascript jsInterop)
        {
        }

        public Dictionary<string, string> GetAccountConfigInitData()
        {
            return new Dictionary<string, string>();
        }

        public void Dispose()
        {
        }
    }
}
