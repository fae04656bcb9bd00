using System;

namespace AuthmanLite
{
    /// <summary>
    /// What AuthmanLite reports when it has loaded.
    /// </summary>
    public class AuthmanLiteReadyEventArgs : EventArgs
    {
        /// <summary>
        /// The error AuthmanLite loaded with; null when it loaded without error.
        /// </summary>
        public AMLError Error { get; set; }
    }
}
