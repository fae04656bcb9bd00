using System;
using System.Runtime.InteropServices;

namespace AuthmanLite
{
    /// <summary>
    /// The host object through which the page's AuthmanLite module reports that it is ready.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class EventBusAML
    {
        public event EventHandler<AuthmanLiteReadyEventArgs> AuthmanLiteReadyEvent;

        /// <summary>
        /// Called by the page once AuthmanLite has loaded.
        /// </summary>
        /// <param name="errorCode">The error code; 0 when AuthmanLite loaded without error</param>
        /// <param name="errorMessage">The error message</param>
        public void AuthmanLiteReady(int errorCode, string errorMessage)
        {
            var error = errorCode == 0 ? null : new AMLError { ErrorCode = errorCode, ErrorMessage = errorMessage };
            AuthmanLiteReadyEvent?.Invoke(this, new AuthmanLiteReadyEventArgs { Error = error });
        }
    }
}
