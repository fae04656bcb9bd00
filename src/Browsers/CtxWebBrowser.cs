/*
 * Wraps a WPF WebView2 control that initialises asynchronously on the shared environment. Host
 * objects handed in before the core exists are kept and added to script once initialisation
 * succeeds. The environment's new-version notice goes to the caller's callback until CloseBrowser
 * detaches it.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Browsers
{
    /// <summary>
    /// A browser on the WPF WebView2 control, initialised on the shared environment.
    /// </summary>
    public class CtxWebBrowser : ICtxWebBrowser
    {
        private readonly WebView2 _webView;
        private readonly CoreWebView2Environment _environment;
        private readonly Action _newBrowserVersionAvailable;
        /// <summary>
        /// Keyed by name, so a second object under the same name replaces the first, both here and
        /// when the objects are added again after initialisation.
        /// </summary>
        private readonly Dictionary<string, object> _hostObjects = new Dictionary<string, object>();

        public CtxWebBrowser(IBrowserEnvironment browserEnvironment, string name, Action newBrowserVersionAvailable)
        {
            _environment = browserEnvironment.Environment;
            _newBrowserVersionAvailable = newBrowserVersionAvailable;
            _webView = new WebView2 { Name = name };
            _webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
            _environment.NewBrowserVersionAvailable += Environment_NewBrowserVersionAvailable;
            // Not awaited; the completion handler finishes the setup.
            _ = _webView.EnsureCoreWebView2Async(_environment);
        }

        public UIElement GetUIElement => _webView;

        public void LoadURL(string url)
        {
            _webView.Source = new Uri(url);
        }

        public void Refresh()
        {
            _webView.Reload();
        }

        public void AddHostObject(string name, object hostObject)
        {
            _hostObjects[name] = hostObject;
            // Before initialisation CoreWebView2 is null, so the object is only stored until the
            // completion handler adds it.
            _webView.CoreWebView2?.AddHostObjectToScript(name, hostObject);
        }

        public void CloseBrowser()
        {
            // The environment is shared and outlives this browser, so the handler is detached
            // here.
            _environment.NewBrowserVersionAvailable -= Environment_NewBrowserVersionAvailable;
            _webView.Dispose();
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // If initialisation fails, no stored object reaches the script.
            if (e.IsSuccess)
            {
                foreach (var hostObject in _hostObjects)
                {
                    _webView.CoreWebView2.AddHostObjectToScript(hostObject.Key, hostObject.Value);
                }
            }
        }

        private void Environment_NewBrowserVersionAvailable(object sender, object e)
        {
            _newBrowserVersionAvailable?.Invoke();
        }
    }
}
