using Browsers;
using Dazzle;
using Dazzle.BaseClassLibrary;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WebModules;

namespace WebModulesHost
{
    /// <summary>
    /// An example host: a window whose grid shows the web modules page, on a WebView2 environment of its own.
    /// </summary>
    public class HostWindow : Window, IHostIndexControls, IBrowserEnvironment
    {
        private readonly Grid _grid = new Grid();
        private WebModulesController _webModulesController;

        public CoreWebView2Environment Environment { get; private set; }

        /// <summary>
        /// Shows the web modules page whose URL, which already holds a query, is the first argument.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Config.WebModulesURL = args[0];
            Config.AuthmanLiteSupported = true;
            Config.ConfigAccountFromSelfService = true;
            new Application().Run(new HostWindow());
        }

        public HostWindow()
        {
            Title = "WebModules";
            Content = _grid;
            Loaded += HostWindow_Loaded;
            Closed += HostWindow_Closed;
        }

        public List<int> GetProcessInfos()
        {
            return Environment.GetProcessInfos().Select(processInfo => processInfo.ProcessId).ToList();
        }

        public void InitialiseViewProperties(UIElement element, Visibility visibility, bool isModal)
        {
            element.Visibility = visibility;
        }

        public void AddElementToGrid(UIElement element, Grids grid)
        {
            _grid.Children.Add(element);
        }

        public void RemoveElementFromGrid(Grids grid)
        {
            // The window has one grid, the centre one.
            _grid.Children.Clear();
        }

        private async void HostWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Environment = await CoreWebView2Environment.CreateAsync();
            _webModulesController = WebModulesController.GetInstance(this, this);
            _webModulesController.ErrorHandler += (controller, message) => MessageBox.Show(this, message);
        }

        private void HostWindow_Closed(object sender, EventArgs e)
        {
            _webModulesController?.CloseWebModuleInstances();
        }
    }
}
