using System.Windows;

namespace ZaltaLix
{
    //ConfigSettings represents the ingested data fron the application configuration xml file
	public class ConfigSettings
	{
        //Construct Data
        private string gameName;
        private string caseFolder;
        private string sourceFile;
        private CategoryItem[] categories;
        private string firstName;
        private string lastName;
        private string email;
        private string caseID;
        private string conclusion;

        //Constructor
        public ConfigSettings(string pGameName, string pCaseFolder, CategoryItem[] pCategories, string pFirstName, string pLastName, string pEmail, string pCaseID, string pConclusion, string pSourceFile)
        {
            // sourceFile is the last constructor parameter but not the last field. Positional
            // callers must follow the signature order.
            gameName = pGameName;
            caseFolder = pCaseFolder;
            // The array is stored as is, with no copy, so later edits through the caller's
            // reference show up here too.
            categories = pCategories;
            firstName = pFirstName;
            lastName = pLastName;
            email = pEmail;
            caseID = pCaseID;
            conclusion = pConclusion;
            sourceFile = pSourceFile;
        }

        // Properties
        // gameName - Shortened Intro to Digital Forensics Course Name
        public string GameName
        {
            get { return gameName; }
            set { gameName = value; }
        }

        // caseFolder - Directory containing the case file and assets folder defining the case file. Must be found in the 'Cases" folder
        public string CaseFolder
        {
            // The requirement that the folder be in 'Cases' is not checked here. Any string,
            // including null, is accepted.
            get { return caseFolder; }
            set { caseFolder = value; }
        }

        // categories - complete definitions for each instance of CategoryItem
        public CategoryItem[] Categories
        {
            get { return categories; }
            set { categories = value; }
        }

        // firstName - First name of user, defined by login
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }

        // lastName - Last name of user, defined by login
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }

        // email - Email of user, defined by login
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        // caseID - generated at login, serves to uniquely identify a session
        public string CaseID
        {
            get { return caseID; }
            // No value set here is validated, and any of them may be null or empty.
            set { caseID = value; }
        }

        // conclusion - string defined by the login 
        public string Conclusion
        {
            get { return conclusion; }
            set { conclusion = value; }
        }

        // sourceFile - Defines the path for the currently loaded case file
        public string SourceFile
        {
            get { return sourceFile; }
            set { sourceFile = value; }
        }
	}
}
