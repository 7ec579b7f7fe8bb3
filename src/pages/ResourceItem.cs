using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace ZaltaLix
{
    // ResourceItem defines a UI element for use in the trends menu. 
    // Resource Items display additional information or documentation.
    public class ResourceItem
    {

        // 0 = File
        // 1 = Link
        // 2 = Video
        // 3 = Folder
        private int type;
        private string text;
        private string link;
        private string image;

        // Constructor
        public ResourceItem(int pType, string pText, string pLink)
        {
            // Nothing checks the type against 0–3. Any other value leaves Image null and Link
            // exactly as passed.
            type = pType;
            text = pText;
            link = pLink;

            // Determine image for each type of resource
            if (type == 0)
            {
                image = "pack://application:,,,/graphics/iconResourceFile.png";
                // File links become a path under the working directory's Staging folder. For
                // example, "a.pdf" becomes "<cwd>/Staging/<caseID>/case/assets/files/a.pdf". The
                // case ID is read once, here.
                link = Directory.GetCurrentDirectory() + "/Staging/" + TransitionDataHandler.caseID + "/case/assets/files/" + pLink;
            }

            else if (type == 1)
            {
                image = "pack://application:,,,/graphics/iconResourceLink.png";
            }

            else if (type == 2)
            {
                image = "pack://application:,,,/graphics/iconResourceVideo.png";
            }

            else if (type == 3)
            {
                image = "pack://application:,,,/graphics/iconResourceFolder.png";
            }
        }

        // Properties
        // Type - respective to each variation of resource
        public int Type
        {
            get { return type; }
            // Changing Type later does not recompute Image or Link.
            set { type = value; }
        }

        // Text - descriptor which renders in the UI
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        // Link - link which should open when the UI element is clicked
        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        // Image - specifies which image should be rendered when the UI element is displayed
        public string Image
        {
            get { return image; }
            set { image = value; }
        }
    }
}
