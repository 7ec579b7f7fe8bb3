using System.Diagnostics;
using System.IO;
using System.Windows;

namespace ZaltaLix
{
    public partial class App : Application
    {
        // Application launch
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Prevent opening more than one instance of the application
            Process currentProcess = Process.GetCurrentProcess();
            // The count includes this process, so any second process with the same name makes it
            // exceed 1.
            if (Process.GetProcessesByName(currentProcess.ProcessName).Length > 1)
            {
                MessageBox.Show("Application already running");
                // The running instance still uses the Landing and Staging folders: leave them to it
                Exit -= Application_Exit;
                // Because the Exit handler was detached just above, this shutdown skips the folder
                // cleanup.
                Application.Current.Shutdown();
            }
        }

        //Application close
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            //Clean up files

            //Delete 'Landing' folder
            SmartDelete(Directory.GetCurrentDirectory() + "/Landing/");

            //Delete 'Staging' folder
            SmartDelete(Directory.GetCurrentDirectory() + "/Staging/");

            //Recreate folders for subsequent sessions
            if (!Directory.Exists(Directory.GetCurrentDirectory() + "/Landing/"))
            {
                // The Exists check covers a failed delete: the folder is then kept with whatever
                // could not be removed.
                Directory.CreateDirectory(Directory.GetCurrentDirectory() + "/Landing/");
            }

            if (!Directory.Exists(Directory.GetCurrentDirectory() + "/Staging/"))
            {
                Directory.CreateDirectory(Directory.GetCurrentDirectory() + "/Staging/");
            }

        }

        // Function to ensure all desired files are deleted
        private void SmartDelete (string pDeletionPath)
        {
            // A missing path is a no-op, so a second cleanup or an absent folder raises nothing.
            if(Directory.Exists(pDeletionPath))
            {
                // Clean up directory folders first
                string[] directories = Directory.GetDirectories(pDeletionPath);
                // Subfolders are emptied before files. Each failure is swallowed, so one locked
                // file does not stop the rest from going.
                for (int i = directories.Length - 1; i >= 0; i--)
                {
                    SmartDelete(directories[i]);
                }

                // Clean up sub-files within the directory
                string[] files = Directory.GetFiles(pDeletionPath);
                for (int i = files.Length - 1; i >= 0; i--)
                {
                    try
                    {
                        File.Delete(files[i]);
                    }
                    catch
                    {
                        string message = "Failed to delete " + files[i] + "\n";
                    }
                    
                }

                // Delete the directory itself
                try
                {
                    // Recursive delete removes anything the loops left behind. If it still fails,
                    // the folder stays and the error is ignored.
                    Directory.Delete(pDeletionPath, true);
                }
                catch
                {
                    string message = "Failed to delete " + pDeletionPath + "\n";
                }
                
            }
           
        }
    }
}
