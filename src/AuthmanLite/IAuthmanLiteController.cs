using System;
using System.Collections.Generic;

namespace AuthmanLite
{
    /// <summary>
    /// Joins the page's AuthmanLite module to the host. Both events are raised with AuthmanLiteReadyEventArgs.
    /// </summary>
    public interface IAuthmanLiteController : IDisposable
    {
        event EventHandler AMLErrorReceivedEvent;
        event EventHandler AuthmanLiteReadyEvent;
        Dictionary<string, string> GetAMLInitData();
    }
}
