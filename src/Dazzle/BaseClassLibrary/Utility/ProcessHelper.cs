using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace Dazzle.BaseClassLibrary.Utility
{
    /// <summary>
    /// Finds and ends the Edge WebView2 processes of this program.
    /// </summary>
    public class ProcessHelper
    {
        /// <summary>
        /// Ids of the Edge WebView2 processes in the current session that were started for this program.
        /// </summary>
        public List<int> GetAllSelfServiceEdgeWebViewProcesseInfosForCurrentUser()
        {
            using (var currentProcess = Process.GetCurrentProcess())
            using (var searcher = new ManagementObjectSearcher(
                "SELECT ProcessId, SessionId, CommandLine FROM Win32_Process WHERE Name = 'msedgewebview2.exe'"))
            using (var processes = searcher.Get())
            {
                // WebView2 names the program it was started for on each process's command line.
                var exeName = new Regex("--webview-exe-name=" + Regex.Escape(Path.GetFileName(currentProcess.MainModule.FileName)) + "(\"|\\s|$)",
                    RegexOptions.IgnoreCase);
                return processes.Cast<ManagementObject>()
                    .Where(process => Convert.ToInt32(process["SessionId"]) == currentProcess.SessionId
                        && exeName.IsMatch(process["CommandLine"] as string ?? string.Empty))
                    .Select(process => Convert.ToInt32(process["ProcessId"]))
                    .ToList();
            }
        }

        public void KillProcess(int processId)
        {
            using (var process = Process.GetProcessById(processId))
            {
                process.Kill();
            }
        }
    }
}
