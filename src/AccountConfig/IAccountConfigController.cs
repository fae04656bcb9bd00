using System;
using System.Collections.Generic;

namespace AccountConfig
{
    /// <summary>
    /// Joins the page's account configuration module to the host.
    /// </summary>
    public interface IAccountConfigController : IDisposable
    {
        Dictionary<string, string> GetAccountConfigInitData();
    }
}
