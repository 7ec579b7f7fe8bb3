/*
 * Describes one software entry shown to the player: its name, text, image, launch link and manual.
 * The constructor turns the image and manual file names into full paths. The active flag chooses
 * between the active and inactive icon URIs for both the launch and the manual buttons.
 */
using System;
using System.IO;
// A data structure representing a single software application

namespace ZaltaLix
{
    public class SoftwareItem
    {
        private string name, text, image, link, manual;
        private bool active;
        private string launchIconActive;
        private string launchIconInactive;
        private string manualIconActive;
        private string manualIconInactive;

        public SoftwareItem(string pName, string pText, string pImage, string pLink, string pManual, string pDirectoryStem, bool pActive)
        {
            name = pName;
            text = pText;
            // The image is resolved under a case subfolder of the given stem. For example, stem
            // "root/" and image "a.png" give "root/case/a.png".
            image = pDirectoryStem + "case/" + pImage;
            link = pLink;
            manual = pManual;
            active = pActive;
            // These are WPF pack URIs that point at resources compiled into the application.
            launchIconActive = "pack://application:,,,/graphics/iconLaunch.png";
            launchIconInactive = "pack://application:,,,/graphics/iconLaunchInactive.png";
            manualIconActive = "pack://application:,,,/graphics/iconManual.png";
            manualIconInactive = "pack://application:,,,/graphics/iconManualInactive.png";

            // A null or empty manual name becomes an empty string. Any other name is resolved
            // under Resources/manuals in the current directory, replacing the raw value assigned
            // above.
            if (String.IsNullOrEmpty(pManual))
            {
                manual = "";
            }
            else
            {
                manual = Directory.GetCurrentDirectory() + "/Resources/manuals/" + pManual;
            }
        }

        // accessors and mutators
        public string Name { get => name; set => name = value; }
        public string Text { get => text; set => text = value; }
        public string Image { get => image; set => image = value; }
        public string Link { get => link; set => link = value; }
        public string Manual { get => manual; set => manual = value; }
        public bool Active { get => active; set => active = value; }
        /// <summary>
        /// Read-only and recomputed on every get, so changing Active switches the icon that is
        /// returned.
        /// </summary>
        public string LaunchIcon
        {
            get 
            {
                if (active)
                {
                    return launchIconActive;
                }
                else return launchIconInactive;
            }
        }
        public string ManualIcon
        {
            get 
            {
                if (active)
                {
                    return manualIconActive;
                }
                else return manualIconInactive;
            }
        }

    }
}
