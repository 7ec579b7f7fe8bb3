/*
 * Provides the options page, whose reset button empties the Landing and Staging folders under the
 * current directory by deleting and recreating them, and whose back button returns to the main
 * menu. Each delete is retried up to ten times with a 100 ms pause between attempts. A Landing
 * failure that persists ends the reset with an error message. A Staging failure that persists
 * still recreates the folder and then shows the same error.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.IO;
using ZaltaLix.pages;

namespace ZaltaLix
{
    /// <summary>
    /// Interaction logic for optionsmenu.xaml
    /// </summary>
    public partial class OptionsMenu : Page
    {

        public OptionsMenu()
        {
            InitializeComponent();
        }
        private void ResetCache_Click(object sender, RoutedEventArgs e)
        {
            // The outer catch covers Landing failures that outlast all retries and any failure
            // while creating either folder.
            try
            {
                // If this fails, wait, then try again. Repeat up to 10 times.                    
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        Directory.Delete(Directory.GetCurrentDirectory() + "/Landing/", true);
                        // Pushing the counter past the loop bound ends the retries once a delete
                        // succeeds.
                        i = 9001;
                    }
                    catch
                    {
                        // On the tenth failure the exception is rethrown to the outer catch, so
                        // Staging is not touched.
                        if (i == 9) throw;
                        Thread.Sleep(100);
                    }
                }
                Directory.CreateDirectory(Directory.GetCurrentDirectory() + "/Landing/");

                Thread.Sleep(100);
                bool resetSucceeded = false;
                {
                    // Failures here are never rethrown. After ten failed attempts resetSucceeded
                    // stays false, and the error message is shown below instead.
                    for (int j = 0; j < 10; j++)
                    {
                        try
                        {
                            Directory.Delete(Directory.GetCurrentDirectory() + "/Staging/", true);
                            // Ends the loop on success, the same way as the Landing loop.
                            j = 9001;
                            string messageBoxText = "The cache was successfully reset.";
                            string caption = "Success";
                            MessageBoxButton button = MessageBoxButton.OK;
                            MessageBoxImage icon = MessageBoxImage.None;
                            resetSucceeded = true;

                            // Display message box
                            MessageBox.Show(messageBoxText, caption, button, icon);
                        }
                        catch
                        {
                            Thread.Sleep(100);
                        }

                    }
                }
                // Runs whether or not the delete succeeded. If the folder still exists,
                // CreateDirectory leaves it as it is.
                Directory.CreateDirectory(Directory.GetCurrentDirectory() + "/Staging/");

                if (!resetSucceeded)
                {
                    string messageBoxText = "A problem was encountered. Try again after closing all other programs, restarting the game, or rebooting the computer.";
                    string caption = "Error";
                    MessageBoxButton button = MessageBoxButton.OK;
                    MessageBoxImage icon = MessageBoxImage.Error;

                    // Display message box
                    MessageBox.Show(messageBoxText, caption, button, icon);
                }

            }
            catch
            {
                string messageBoxText = "A problem was encountered. Try again after closing all other programs, restarting the game, or rebooting the computer.";
                string caption = "Error";
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxImage icon = MessageBoxImage.Error;

                // Display message box
                MessageBox.Show(messageBoxText, caption, button, icon);

            }
        }

        private void BackToMain_Click(object sender, RoutedEventArgs e)
        {
            MainMenu landingPage = new MainMenu();

            // Navigates the hosting frame to a new MainMenu page instead of going back in the
            // navigation history.
            NavigationService.Navigate(landingPage);
        }
    }
}
