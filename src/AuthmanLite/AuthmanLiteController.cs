using Browsers;
using Dazzle.BaseClassLibrary;
using Dazzle.Browsers;
using System;
using System.Collections.Generic;

namespace AuthmanLite
{
    /// <summary>
    /// Hands the event bus to the page and turns its reports into error and ready events.
    /// </summary>
    public class AuthmanLiteController : IAuthmanLiteController
    {
        private const string EventBusName = "eventBusAML";
        private readonly EventBusAML _eventBus;

        public event EventHandler AMLErrorReceivedEvent;
        public event EventHandler AuthmanLiteReadyEvent;

        public AuthmanLiteController(IHostIndexControls wpfRoot, ICtxWebBrowser mainView, CallsToJavascript jsInterop,
            IBrowserEnvironment browserEnvironment, EventBusAML eventBus)
        {
            _eventBus = eventBus;
            _eventBus.AuthmanLiteReadyEvent += EventBus_AuthmanLiteReadyEvent;
            mainView.AddHostObject(EventBusName, eventBus);
        }

        /// <summary>
        /// Tells the page the name of the host object that it reports through.
        /// </summary>
        public Dictionary<string, string> GetAMLInitData()
        {
            return new Dictionary<string, string> { { "eventBusName", EventBusName } };
        }

        public void Dispose()
        {
            _eventBus.AuthmanLiteReadyEvent -= EventBus_AuthmanLiteReadyEvent;
        }

        private void EventBus_AuthmanLiteReadyEvent(object sender, AuthmanLiteReadyEventArgs e)
        {
            if (e.Error != null)
            {
                AMLErrorReceivedEvent?.Invoke(this, e);
            }
            else
            {
                AuthmanLiteReadyEvent?.Invoke(this, e);
            }
        }
    }
}
