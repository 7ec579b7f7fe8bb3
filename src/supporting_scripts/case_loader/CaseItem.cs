/*
 * Holds the display data for one case. The constructor derives the case-file path and the icon
 * path from the folder name.
 */
using System;

namespace ZaltaLix
{
	/// <summary>
	/// Has no access modifier, so it is internal and visible only within its assembly.
	/// </summary>
	class CaseItem
	{
        // Construct Data
        private string title;
        private string text;
        private string uri;
        private string folderName;
        private string image;
        private int status;

        public CaseItem(string pTitle, string pText, string pFolderName, int pStatus)
        {
            title = pTitle;
            text = pText;
            // Both paths are built by appending to pFolderName, so "Cases/alpha" gives
            // "Cases/alpha/caseFile.ralnovio". Setting FolderName later does not update Uri or
            // Image.
            uri = pFolderName + "/caseFile.ralnovio";
            folderName = pFolderName;
            image = pFolderName + "/caseIcon.png";
            status = pStatus;
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        public string FolderName
        {
            get { return folderName; }
            set { folderName = value; }
        }

        public string Image
        { 
            get { return image; }
            set { image = value; }
        }

        public int Status
        {
            get { return status; }
            set { status = value; }
        }
	}
}
