/*
 * Drives the title menu. At construction it reads the game title. When the user picks a case
 * archive, it unpacks it through a Landing folder into Staging/<case ID> and shows the case's
 * title, description and progress. The case ID, status and saved profile read during loading stay
 * in fields, and the resume and start-over handlers later copy them into the shared ConfigSettings
 * along with the category list. A case must load successfully before either proceed handler runs,
 * since both depend on caseID and activeCaseItem.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Runtime.Serialization.Json;
using ZaltaLix.classes;

namespace ZaltaLix
{
    namespace pages
    {
        /// <summary>
        /// Interaction logic for MainMenu.xaml
        /// </summary>
        public partial class MainMenu : Page
        {
            /// <summary>
            /// Built in the constructor with only the title and an empty category array; the
            /// proceed handlers fill in the profile, case paths and categories before passing it to
            /// GameUI.
            /// </summary>
            ConfigSettings gameSettings;
            /// <summary>
            /// Holds the full path of the chosen archive file, not a folder, and is handed on as
            /// the settings' source file.
            /// </summary>
            string sourceFolder;

            /// <summary>
            /// Taken from the second attribute of the case element in saveFile.ipardata; 0 disables
            /// the Continue button, and 1 or GameState.Closed adds a suffix to the shown title.
            /// </summary>
            int selectedCaseStatus;
            string profileFirstName;
            string profileLastName;
            string profileEmail;
            /// <summary>
            /// Taken from the second attribute of the case element in caseFile.ipardata; it names
            /// the subfolder of Staging that the case is copied to.
            /// </summary>
            string caseID;

            /// <summary>
            /// Created only at the end of a successful load; both proceed handlers and
            /// GenerateActualCategories read its folder, so they need a case loaded first.
            /// </summary>
            CaseItem activeCaseItem;

            public MainMenu()
            {
                InitializeComponent();

                //Save the application title
                XmlReaderSettings settings = new XmlReaderSettings();
                // The title is the first attribute of the first config element, and the path
                // resolves against the process's current directory.
                using (XmlReader reader = XmlReader.Create(Directory.GetCurrentDirectory() + "\\Resources\\configuration.xml", settings))
                {
                    reader.ReadToFollowing("config");

                    reader.MoveToFirstAttribute(); GameTitle.Text = Convert.ToString(reader.Value);
                }

                CategoryItem[] categoryList = new CategoryItem[0];

                // Categories start empty and are replaced by GenerateActualCategories just before
                // navigating to the game.
                gameSettings = new ConfigSettings(GameTitle.Text, "", categoryList, "", "", "", "", "", "");
            }

            private void LoadCase_Click(object sender, RoutedEventArgs e)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "RALNOVIO Case Files (*.ralnovio)|*.ralnovio";
                openFileDialog.Title = "Select a case to load";
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                try
                {
                    // Cancelling the dialog skips all loading and only resets the cursor below.
                    if (openFileDialog.ShowDialog() == true)
                    {
                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                        // The archive is extracted next into Landing; ExtractToDirectory throws if
                        // a file it would write already exists, which is why Landing is removed
                        // after copying and cleared again on failure.
                        sourceFolder = openFileDialog.FileName;

                        //Create a .zip extractor
                        ZipFile.ExtractToDirectory(sourceFolder, Directory.GetCurrentDirectory() + "/Landing/");

                        //Read the case ID
                        XmlReaderSettings settings = new XmlReaderSettings();
                        using (XmlReader reader = XmlReader.Create(Directory.GetCurrentDirectory() + "/Landing/case/active/caseFile.ipardata", settings))
                        {
                            reader.ReadToFollowing("case");

                            // Moving to the first attribute and then the next one means the case
                            // ID must be the second attribute of the case element.
                            reader.MoveToFirstAttribute();
                            reader.MoveToNextAttribute();

                            caseID = Convert.ToString(reader.Value);

                            // Both paths are normalized before comparing, so an ID such as
                            // ..\Other resolves outside Staging and the throw sends the load into
                            // the catch below.
                            if (!IsInsideFolder(Directory.GetCurrentDirectory() + "/Staging/", Directory.GetCurrentDirectory() + "/Staging/" + caseID))
                            {
                                throw new InvalidDataException("The case ID does not name a folder inside the staging folder.");
                            }

                            // Published here so other pages can read the ID without a reference to
                            // this page.
                            TransitionDataHandler.caseID = caseID;
                        }

                        //If a cases folder doesn't exist create it, if it does make sure it's empty
                        try
                        {
                            // Clearing Staging removes any previously loaded case; errors in this
                            // block are swallowed and loading carries on.
                            if (Directory.Exists(Directory.GetCurrentDirectory() + "/Staging/"))
                            {
                                SmartDelete(Directory.GetCurrentDirectory() + "/Staging/");
                            }

                            // Recreating Staging gives the copy below an existing parent; that
                            // copy skips any file already present at its destination, so files
                            // left by a failed wipe are kept, not overwritten.
                            Directory.CreateDirectory(Directory.GetCurrentDirectory() + "/Staging/");
                        }
                        catch { }

                        //Copy landing contents to the new folder
                        DirectoryCopy(Directory.GetCurrentDirectory() + "/Landing/", Directory.GetCurrentDirectory() + "/Staging/" + caseID, true);

                        // The unpacked case now lives under Staging/<case ID>, so Landing is
                        // removed and the next extraction starts with no Landing folder.
                        SmartDelete(Directory.GetCurrentDirectory() + "/Landing/");

                        //After the case ID is determined, determine how far the experiment has already gone
                        using (XmlReader reader = XmlReader.Create(Directory.GetCurrentDirectory() + "/Staging/" + caseID + "/case/active/saveFile.ipardata", settings))
                        {
                            reader.ReadToFollowing("case");

                            // Attributes are read by position: the second is the status, and the
                            // third, fourth and fifth are first name, last name and email.
                            reader.MoveToFirstAttribute();
                            reader.MoveToNextAttribute();

                            // A non-numeric status makes Convert.ToInt32 throw, which ends the
                            // load in the catch below.
                            selectedCaseStatus = Convert.ToInt32(reader.Value);

                            reader.MoveToNextAttribute();

                            profileFirstName = Convert.ToString(reader.Value);

                            reader.MoveToNextAttribute();

                            profileLastName = Convert.ToString(reader.Value);

                            reader.MoveToNextAttribute();

                            profileEmail = Convert.ToString(reader.Value);

                            if (selectedCaseStatus == 0)
                            {
                                LoadedContinueButton.IsEnabled = false;
                            }
                            else
                            {
                                LoadedContinueButton.IsEnabled = true;
                            }
                        }

                        using (XmlReader reader = XmlReader.Create(Directory.GetCurrentDirectory() + "/Staging/" + caseID + "/case/active/caseFile.ipardata", settings))
                        {
                            reader.ReadToFollowing("case");

                            // The third attribute is the title and the fourth the description, one
                            // and two places after the case ID read earlier from the same element.
                            reader.MoveToFirstAttribute();
                            reader.MoveToNextAttribute();
                            reader.MoveToNextAttribute();

                            LoadedTitle.Text = Convert.ToString(reader.Value);

                            // Example: status 1 turns a title X into "X [In Progress]", while
                            // status 0 leaves it unchanged.
                            if (selectedCaseStatus == 1)
                            {
                                LoadedTitle.Text += " [In Progress]";
                            }
                            else if (selectedCaseStatus == (int)GameState.Closed)
                            {
                                LoadedTitle.Text += " [Completed]";
                            }

                            reader.MoveToNextAttribute();

                            LoadedDescription.Text = Convert.ToString(reader.Value);
                        }

                        // The folder passed is Staging/<case ID>/case/, the parent of the active
                        // folder that holds both data files.
                        activeCaseItem = new CaseItem(LoadedTitle.Text, LoadedDescription.Text, Directory.GetCurrentDirectory() + "/Staging/" + caseID + "/case/", selectedCaseStatus);

                        TitleScreen.Visibility = Visibility.Hidden;
                        LoadedScreen.Visibility = Visibility.Visible;

                        // Repeats the earlier Continue decision, now using the status stored in
                        // the new CaseItem.
                        if (activeCaseItem.Status == 0)
                        {
                            LoadedContinueButton.IsEnabled = false;
                        }
                        else
                        {
                            LoadedContinueButton.IsEnabled = true;
                        }
                    }

                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                }
                catch
                {
                    // Any failure lands here, including the rejected case ID. The cursor is
                    // restored, Landing is recreated empty and a generic error is shown; Staging
                    // stays in whatever state the load reached.
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;

                    try
                    {
                        SmartDelete(Directory.GetCurrentDirectory() + "/Landing/");
                        Directory.CreateDirectory(Directory.GetCurrentDirectory() + "/Landing/");
                    }
                    catch { }

                    string messageBoxText = "There was a problem loading the file. Please ensure that the file is the correct format.\n\nIf this error persists, restart this program and try again.";
                    string caption = "Error";
                    MessageBoxButton button = MessageBoxButton.OK;
                    MessageBoxImage icon = MessageBoxImage.Hand;
                    MessageBox.Show(messageBoxText, caption, button, icon);
                }
            }

            /// <summary>
            /// Both paths get full normalization and exactly one trailing separator before a
            /// case-insensitive prefix test. For example, a base of C:\app\Staging and a path of
            /// C:\app\StagingX become C:\app\Staging\ and C:\app\StagingX\, so the second does not
            /// start with the first and the result is false.
            /// </summary>
            private static bool IsInsideFolder(string pBase, string pPath)
            {
                string basePath = Path.GetFullPath(pBase).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(pPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Empties a folder bottom-up: subfolders are deleted recursively, then the files one
            /// by one, then the folder itself. A missing folder makes Directory.GetDirectories
            /// throw to the caller.
            /// </summary>
            public void SmartDelete(string pDeletionPath)
            {
                string exceptionMessage;

                string[] directories = Directory.GetDirectories(pDeletionPath);
                for (int i = directories.Length - 1; i >= 0; i--)
                {
                    SmartDelete(directories[i]);
                }

                string[] files = Directory.GetFiles(pDeletionPath);
                for (int i = files.Length - 1; i >= 0; i--)
                {
                    try
                    {
                        File.Delete(files[i]);
                    }
                    catch
                    {
                        exceptionMessage = "Failed to delete " + files[i] + "\n";
                    }
                }

                try
                {
                    // The recursive delete also removes anything the per-file pass left behind; a
                    // failure at either stage is caught and goes no further than a local message
                    // string.
                    Directory.Delete(pDeletionPath, true);
                }
                catch
                {
                    exceptionMessage = "Failed to delete " + pDeletionPath + "\n";
                }
            }

            /// <summary>
            /// Copies only the top-level files of pSource without overwriting; a file that already
            /// exists or fails to copy is skipped silently.
            /// </summary>
            private void DirectoryCopy(string pSource, string pDestination)
            {
                string[] files = Directory.GetFiles(pSource);

                for (int i = 0; i < files.Length; i++)
                {
                    try
                    {
                        File.Copy(files[i], pDestination + "/" + Path.GetFileName(files[i]));
                    }
                    catch { }
                }
            }

            /// <summary>
            /// Recursively copies a folder tree, creating destination folders as needed and never
            /// replacing an existing file. It throws DirectoryNotFoundException when the source is
            /// missing, which in LoadCase_Click sends the load to its error handler.
            /// </summary>
            private static void DirectoryCopy(string pSource, string pDestination, bool copySubDirs)
            {
                // Get the subdirectories for the specified directory.
                DirectoryInfo dir = new DirectoryInfo(pSource);

                if (!dir.Exists)
                {
                    throw new DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: "
                        + pSource);
                }

                DirectoryInfo[] dirs = dir.GetDirectories();

                // If the destination directory doesn't exist, create it.
                if (!Directory.Exists(pDestination))
                {
                    Directory.CreateDirectory(pDestination);
                }

                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    string temppath = Path.Combine(pDestination, file.Name);
                    if (!File.Exists(temppath))
                        file.CopyTo(temppath, false); //modified to check if file exists before copying
                }

                // If copying subdirectories, copy them and their contents to new location.
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string temppath = Path.Combine(pDestination, subdir.Name);
                        DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                    }
                }
            }

            private void ExitGame_Click(object sender, RoutedEventArgs e)
            {
                Application.Current.Shutdown();
            }

            /// <summary>
            /// Shows the resume variant of the profile panel, prefilled with the names read from
            /// the save file.
            /// </summary>
            private void ResumeSession_Click(object sender, RoutedEventArgs e)
            {
                ResumePanel.Visibility = Visibility.Visible;
                StartFromBeginningPanel.Visibility = Visibility.Hidden;
                FirstNameRegion.Text = profileFirstName;
                LastNameRegion.Text = profileLastName;

                ProfilePanel.AnimationFadeIn(0.2);
                ProfilePanel.IsHitTestVisible = true;
                ProfileBuffer.AnimationFadeIn(0.2);
                ProfileBuffer.IsHitTestVisible = true;
            }

            /// <summary>
            /// Shows the start-over variant with the three entry boxes cleared, so Save_CanExecute
            /// keeps the command disabled until all are filled again.
            /// </summary>
            private void StartFromBeginning_Click(object sender, RoutedEventArgs e)
            {
                ResumePanel.Visibility = Visibility.Hidden;
                StartFromBeginningPanel.Visibility = Visibility.Visible;
                FirstNameEntry.Text = "";
                LastNameEntry.Text = "";
                EmailEntry.Text = "";

                ProfilePanel.AnimationFadeIn(0.2);
                ProfilePanel.IsHitTestVisible = true;
                ProfileBuffer.AnimationFadeIn(0.2);
                ProfileBuffer.IsHitTestVisible = true;
            }

            private void BackToMain_Click(object sender, RoutedEventArgs e)
            {
                LoadedScreen.Visibility = Visibility.Hidden;
                TitleScreen.Visibility = Visibility.Visible;
            }

            /// <summary>
            /// Turning off hit testing keeps the faded-out panel and its backdrop from catching
            /// clicks meant for the loaded screen.
            /// </summary>
            private void BackToLoaded_Click(object sender, RoutedEventArgs e)
            {
                ProfilePanel.AnimationFadeOut(0.2);
                ProfileBuffer.AnimationFadeOut(0.2);
                ProfilePanel.IsHitTestVisible = false;
                ProfileBuffer.IsHitTestVisible = false;
            }

            /// <summary>
            /// Uses the profile read from the save file rather than the entry boxes; the category
            /// list must be built before GameUI is created, since it receives gameSettings.
            /// </summary>
            private void ResumeProceed_Click(object sender, RoutedEventArgs e)
            {
                gameSettings.FirstName = profileFirstName;
                gameSettings.LastName = profileLastName;
                gameSettings.Email = profileEmail;
                gameSettings.CaseID = caseID;
                TransitionDataHandler.caseID = caseID;
                gameSettings.CaseFolder = Directory.GetCurrentDirectory() + "/Staging/" + caseID + "/";
                gameSettings.SourceFile = sourceFolder;

                GenerateActualCategories();

                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // The true flag marks a resumed session; StartFromBeginningProceed_Click passes
                // false with freshly entered profile data.
                GameUI tempPage = new GameUI(activeCaseItem.FolderName, true, gameSettings);
                NavigationService.Navigate(tempPage);
            }

            private void StartFromBeginningProceed_Click(object sender, RoutedEventArgs e)
            {
                gameSettings.FirstName = FirstNameEntry.Text;
                gameSettings.LastName = LastNameEntry.Text;
                gameSettings.Email = EmailEntry.Text;
                gameSettings.CaseID = caseID;
                TransitionDataHandler.caseID = caseID;
                gameSettings.CaseFolder = Directory.GetCurrentDirectory() + "/Staging/" + caseID + "/";
                gameSettings.SourceFile = sourceFolder;

                GenerateActualCategories();

                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                GameUI tempPage = new GameUI(activeCaseItem.FolderName, false, gameSettings);
                NavigationService.Navigate(tempPage);
            }

            /// <summary>
            /// Rebuilds the category list from the active caseFile.ipardata: the first attribute of
            /// categoryList gives the count, and that many following element nodes supply the
            /// names.
            /// </summary>
            private void GenerateActualCategories()
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                using (XmlReader reader = XmlReader.Create(activeCaseItem.FolderName + "/active/caseFile.ipardata", settings))
                {
                    reader.ReadToFollowing("categoryList");

                    reader.MoveToFirstAttribute();
                    int categoryListLength = Convert.ToInt32(reader.Value);

                    CategoryItem[] categoryList = new CategoryItem[categoryListLength];

                    // Each CategoryItem takes its zero-based position as its number; with a count
                    // of 3, the first three element nodes after categoryList become items 0, 1 and
                    // 2.
                    for (int i = 0; i < categoryListLength; i++)
                    {
                        reader.ReadToFollowing("element");

                        categoryList[i] = new CategoryItem(i, reader.ReadElementContentAsString());

                    }

                    gameSettings.Categories = categoryList;
                }
            }

            /// <summary>
            /// The save command is allowed only when first name, last name and email are all
            /// non-empty.
            /// </summary>
            private void Save_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
            {
                if (String.IsNullOrEmpty(FirstNameEntry.Text) || String.IsNullOrEmpty(LastNameEntry.Text) || String.IsNullOrEmpty(EmailEntry.Text))
                {
                    e.CanExecute = false;
                }
                else
                {
                    e.CanExecute = true;
                }
            }

            /// <summary>
            /// Navigates within the same frame, so this page stays in the navigation history.
            /// </summary>
            private void Options_Click(object sender, RoutedEventArgs e)
            {
                OptionsMenu optionsMenu = new OptionsMenu();
                NavigationService.Navigate(optionsMenu);
            }
        }
    }
}
