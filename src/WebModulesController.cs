/*
 * Creates one shared controller that hosts an embedded browser view in the centre grid of a WPF
 * host and attaches optional AuthmanLite and account-config controllers to it. It then loads the
 * web modules page, passing their init data in the URL. GetInstance builds the controller once and
 * gives the browser factory a static callback that clears the shared instance, so the next
 * GetInstance call builds a fresh one. CloseWebModuleInstances tears the shared instance down. AML
 * error code 50 triggers one kill-orphans-and-refresh attempt; other failures are reported through
 * ErrorHandler.
 */
using AccountConfig;
using AuthmanLite;
using Browsers;
using Dazzle;
using Dazzle.BaseClassLibrary;
using Dazzle.Browsers;
using Dazzle.BaseClassLibrary.Utility;
using Dazzle.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace WebModules
{
    /// <summary>
    /// A Initializing class for WebModules. It creates CTX Browser Instance by passing necessary parameters
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class WebModulesController
    {
        /// <summary>
        /// The shared instance returned by GetInstance, cleared by CloseWebModuleInstances and by
        /// OnNewBrowserVersionAvailable.
        /// </summary>
        private static WebModulesController s_webModulesControllerInstance;
        /// <summary>
        /// Holds the delegate given to the browser factory, so it stays referenced for the life of
        /// the process.
        /// </summary>
        private static Action s_newBrowserVersion;
        public ICtxWebBrowser MainView { get; set; }
        public IAuthmanLiteController Aml { get; set; }
        public IAccountConfigController AccountConfig { get; set; }
        private IBrowserEnvironment _browserEnvironment;
        readonly IHostIndexControls _hostIndexControl;
        ProcessHelper _processHelper;
        /// <summary>
        /// Counts code-50 AML errors since the last AuthmanLite ready event. It is static, so every
        /// instance shares it.
        /// </summary>
        static int _amlReInitCounter = 0;

        /// <summary>
        /// Event Handler for Error message
        /// </summary>
        public EventHandler<string> ErrorHandler;

        /// <summary>
        /// Creates an instance for WebModulesController
        /// </summary>
        /// <param name="wpfRoot">Windows hosting control interface</param>
        /// <returns>An instance for WebModulesController</returns>
        public static WebModulesController GetInstance(IHostIndexControls wpfRoot, IBrowserEnvironment browserEnvironment)
        {
            // Only the first call, or the first after the instance is cleared, uses wpfRoot and
            // browserEnvironment; later calls ignore their arguments and return the existing
            // controller.
            if (s_webModulesControllerInstance == null)
            {
                s_newBrowserVersion = OnNewBrowserVersionAvailable;
                var webview = new CTXBrowserFactory().GetBrowser(browserEnvironment, "WebModulesView", s_newBrowserVersion);
                s_webModulesControllerInstance = new WebModulesController(wpfRoot, webview, browserEnvironment);
            }
            return s_webModulesControllerInstance;
        }

        /// <summary>
        /// Creates instance for testing the Web Module Controller. 
        /// Custom AML, Account Config and Edge WebView2 can be passed as parameters.
        /// </summary>
        /// <param name="wpfRoot">Windows hosting control interface</param>
        /// <param name="mainView">CTX Browser Instance Inteface</param>
        /// <param name="aml">AuthmanLite Controller Interface</param>
        /// <param name="accountConfig">Account Config Controller Interface</param>
        public static WebModulesController GetTestInstance(IHostIndexControls wpfRoot, 
            ICtxWebBrowser mainView, 
            IAuthmanLiteController aml, 
            IAccountConfigController accountConfig, 
            Dictionary<string, string> sentryInitData,
            IBrowserEnvironment browserEnvironment)
        {
            // Not stored in the static field. A given aml or accountConfig is kept only when its
            // Config switch is on; otherwise null is passed, and the constructor then builds
            // nothing for it either.
            return new WebModulesController(wpfRoot, mainView, browserEnvironment,
                Config.AuthmanLiteSupported ? aml : null,
                Config.ConfigAccountFromSelfService ? accountConfig : null,
                sentryInitData);
        }

        private WebModulesController(IHostIndexControls wpfRoot, ICtxWebBrowser mainView, IBrowserEnvironment browserEnvironment,
            IAuthmanLiteController aml = null, IAccountConfigController accountConfig = null, Dictionary<string, string> sentryInitData = null)
        {
            Tracer.WebModules.Trace("Initializing Controller for WebModules...");
            // One interop object is shared by the AML and account-config controllers.
            var jsInterop = new CallsToJavascript(mainView);
            // An injected aml wins. A real controller is built only when none is given and the
            // feature is on; otherwise Aml is whatever was passed, possibly null.
            if (aml == null && Config.AuthmanLiteSupported)
            {
                Aml = new AuthmanLiteController(wpfRoot, mainView, jsInterop, browserEnvironment, new EventBusAML());
                Aml.AMLErrorReceivedEvent += Aml_AMLErrorReceivedEvent;
                Aml.AuthmanLiteReadyEvent += (sender, args) => {
                    // Resetting here gives a later code-50 error another kill-and-refresh attempt.
                    _amlReInitCounter = 0;
                }; 
            }
            else
            {
                Aml = aml;
            }
            if (accountConfig == null && Config.ConfigAccountFromSelfService)
            {
                AccountConfig = new AccountConfigController(wpfRoot, mainView, jsInterop);
            }
            else
            {
                AccountConfig = accountConfig;
            }
            MainView = mainView;
            _hostIndexControl = wpfRoot;
            _processHelper = new ProcessHelper();
            _browserEnvironment = browserEnvironment;
            // The last argument is true only when account config from self service is off.
            _hostIndexControl.InitialiseViewProperties(mainView.GetUIElement, Visibility.Visible, !Config.ConfigAccountFromSelfService);
            _hostIndexControl.AddElementToGrid(mainView.GetUIElement, Grids.CENTRE);

            // Maps section name to key/value pairs. The "aml" and "accountConfig" sections appear
            // only when those controllers exist, and "sentry" is always added.
            var initData = new Dictionary<string, Dictionary<string, string>>();
            if (Aml != null)
            {
                initData.Add("aml", Aml.GetAMLInitData());
            }

            if (AccountConfig != null)
            {
                initData.Add("accountConfig",AccountConfig.GetAccountConfigInitData());
            }

            if (sentryInitData == null)
            {
                initData.Add("sentry", GetSentryInitData());
            }
            else
            {
                initData.Add("sentry", sentryInitData);
            }            

            // JSON is URL-encoded so it travels as one query value; for example {"a":"b"} becomes
            // %7B%22a%22%3A%22b%22%7D. It is appended with "&", so WebModulesURL is expected to
            // already carry a query string.
            var initDataEncoded = WebUtility.UrlEncode(Newtonsoft.Json.JsonConvert.SerializeObject(initData));
            var strURI = Config.WebModulesURL + "&initData=" + initDataEncoded;
            // Loading starts inside the constructor, so the page begins as soon as the controller
            // exists.
            mainView.LoadURL(strURI);
        }

        public void CloseWebModuleInstances()
        {
            Tracer.WebModules.Trace("Closing UI Instance for WebModules...");
            // This tears down the shared singleton, not necessarily this object; when no singleton
            // is held (a test instance, or one dropped for a new browser version), this object.
            // After it, GetInstance builds a new controller and browser.
            var instance = s_webModulesControllerInstance ?? this;
            instance._hostIndexControl.RemoveElementFromGrid(Grids.CENTRE);
            instance.MainView.CloseBrowser();
            instance.AccountConfig?.Dispose();
            // The event is detached from this object's Aml, but the torn-down instance's Aml is the
            // one disposed. These are the same only when that instance is this object.
            if (Aml != null)
            {
                Aml.AMLErrorReceivedEvent -= Aml_AMLErrorReceivedEvent;
            }
            instance.Aml?.Dispose();
            // Cleared even when the torn-down object was not the singleton.
            s_webModulesControllerInstance = null;
        }

        /// <summary>
        /// Drops only the static reference and closes no view. The old controller lives on with
        /// whoever holds it, and calling CloseWebModuleInstances on it then falls back to itself.
        /// </summary>
        private static void OnNewBrowserVersionAvailable()
        {
            Tracer.WebModules.Trace("Deleting web module Instance for WebModules...");
            s_webModulesControllerInstance = null;
        }

        private Dictionary<string, string> GetSentryInitData()
        {
            // Every value comes from Config except processName, which is the entry assembly's
            // name.
            return new Dictionary<string, string>
            {
                { "sentrySupport", Config.SentrySupport.ToString() },
                { "environment", Config.SentryEnv},
                { "branch", Config.BranchName },
                { "version", Config.Version },
                { "processName", Assembly.GetEntryAssembly().GetName().Name},
                { "clientId", Config.ClientId}
            };
        }

        private void Aml_AMLErrorReceivedEvent(object sender, System.EventArgs e)
        {
            bool isDismissModal = false;
            var errorMessage = string.Empty;
            AMLError error = (e as AuthmanLiteReadyEventArgs)?.Error;
            Tracer.WebModules.Trace($"Error {error.ErrorMessage} {error.ErrorCode} received from AuthmanLiteReady.");
            // Only code 50 gets a recovery attempt. The first such error raises the counter to 1,
            // kills orphans and refreshes; a second one before a ready event raises it to 2, which
            // is more than 1, so the error is reported instead.
            if (error.ErrorCode == 50)
            {
                _amlReInitCounter = _amlReInitCounter + 1;
                if (_amlReInitCounter > 1)
                {
                    isDismissModal = true;
                    errorMessage = $"AML Reinitialization exceeds maximum retry limit 1. AML Reinitialize Counter: {_amlReInitCounter}.";
                }
                else
                {
                    var orphanProcessIds = GetOrphanProcessIds();
                    // With no orphans there is nothing to kill, so the error is reported instead
                    // of refreshing.
                    if (orphanProcessIds.Count > 0)
                    {
                        foreach (var processId in orphanProcessIds)
                        {
                            _processHelper.KillProcess(processId);
                        }
                        // Reloads the page after the stray processes are gone, so AML can start
                        // again.
                        MainView?.Refresh();
                    }                    
                    else
                    {
                        isDismissModal = true;
                        errorMessage = $"No orphan process exists. Unhandled reason for AML Error {error.ErrorMessage} {error.ErrorCode}.";
                    }
                }
            }
            else
            {
                isDismissModal = true;
                errorMessage = $"Unhandled AML Error {error.ErrorMessage} {error.ErrorCode}.";
            }
            // Raised only in the reporting cases; a kill-and-refresh attempt reports nothing.
            if (isDismissModal)
            {
                ErrorHandler.Invoke(this, errorMessage);
            }
        }

        /// <summary>
        /// Orphans are the current user's self-service browser processes that the browser
        /// environment does not list as its own.
        /// </summary>
        private List<int> GetOrphanProcessIds()
        {
            var selfServiceEdgeWebViewProcessIds = _processHelper.GetAllSelfServiceEdgeWebViewProcesseInfosForCurrentUser();
            var matchedSelfServiceEdgeWebViewProcessIds = _browserEnvironment.GetProcessInfos();
            // Set difference with duplicates removed: {10, 11, 12, 10} minus {11} gives [10, 12].
            return selfServiceEdgeWebViewProcessIds.Except(matchedSelfServiceEdgeWebViewProcessIds).ToList();
        }
    }
}
