/*
 * Lists software entries and launches a program or opens its manual from buttons whose DataContext
 * is a SoftwareItem, skipping the launch when a matching process already runs. A window extension
 * strips the minimize and maximize buttons once the native handle exists.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Diagnostics;

namespace ZaltaLix
{
    namespace pages
    {
        /// <summary>
        /// Interaction logic for ToolWindow.xaml
        /// </summary>
        public partial class ToolWindow : Window
        {
            public ToolWindow(bool pMaximized)
            {
                InitializeComponent();

                // Centering on screen applies only when pMaximized is true; otherwise the XAML's
                // startup location stands.
                if(pMaximized)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                // The native handle that HideMinimizeAndMaximizeButtons needs exists only from
                // SourceInitialized onward, so the style change waits for that event.
                this.SourceInitialized += (sender, args) =>
                {
                    this.HideMinimizeAndMaximizeButtons();
                };
            }

            private void Window_Closed(object sender, EventArgs e)
            {

            }

            private void Launch_Click(object sender, RoutedEventArgs e)
            {
                Button button = sender as Button;
                SoftwareItem software = (SoftwareItem)button.DataContext;

                // The launch is skipped whenever any running process name contains software.Name.
                if(!IsProcessActive(software.Name))
                {
                    try
                    {
                        // Any failure to start the link is reported only through the message box
                        // below.
                        Process.Start(software.Link);
                    }
                    catch
                    {
                        string messageBoxText = "The program could not be launched.\nHas the program been properly installed?\nIs the program already running?";
                        string caption = "Error";
                        MessageBoxButton button2 = MessageBoxButton.OK;
                        MessageBoxImage icon = MessageBoxImage.None;
                        MessageBox.Show(messageBoxText, caption, button2, icon);
                    }
                }
            }

            private void Manual_Click(object sender, RoutedEventArgs e)
            {
                Button button = sender as Button;
                SoftwareItem software = (SoftwareItem)button.DataContext;

                // An empty or null manual entry makes the button do nothing.
                if (String.IsNullOrEmpty(software.Manual))
                {
                    return;
                }
                else
                {
                    try
                    {
                        Process.Start(software.Manual);
                    }
                    catch
                    {
                        MessageBox.Show("The manual could not be opened.\nIs it installed, and is there a program to open it?", "Error", MessageBoxButton.OK, MessageBoxImage.None);
                    }
                }
            }

            /// <summary>
            /// Will return true if process (pName) is detected
            /// </summary>
            public bool IsProcessActive(string pName)
            {
                Process[] localAll = Process.GetProcesses();
                foreach (Process p in localAll)
                {
                    // The match is a case-sensitive substring test on names without extension; for
                    // example, a name of note matches a process called notepad.
                    if (p.ProcessName.Contains(pName))
                    {
                        return true;
                    }
                }

                return false;
            }

            private void ListViewScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
            {
                ScrollViewer scv = (ScrollViewer)sender;
                // One wheel notch usually reports a Delta of 120, moving the view up by 120;
                // marking the event handled stops the inner list from scrolling a second time.
                scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
                e.Handled = true;
            }
        }

        static class WindowExtensions
        {
            // from winuser.h
            private const int GWL_STYLE = -16,
                  WS_MAXIMIZEBOX = 0x10000,
                  WS_MINIMIZEBOX = 0x20000;

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern int GetWindowLong(IntPtr hwnd, int index);

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

            internal static void HideMinimizeAndMaximizeButtons(this Window window)
            {
                var hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
                var currentStyle = GetWindowLong(hwnd, GWL_STYLE);

                // Both button bits are cleared with AND NOT, and every other style bit is written
                // back as read.
                SetWindowLong(hwnd, GWL_STYLE, (currentStyle & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX));
            }
        }
    }
}
