using Microsoft.Web.WebView2.Core;
using System.Collections.Generic;

namespace Browsers
{
    /// <summary>
    /// The WebView2 environment that the browsers share, handed in by the host program.
    /// </summary>
    public interface IBrowserEnvironment
    {
        /// <summary>
        /// Ids of the live processes of the environment.
        /// </summary>
        List<int> GetProcessInfos();
        CoreWebView2Environment Environment { get; }
    }
}
