/*
 * Builds the game's question graphs from a case XML file, restores progress from an optional save
 * XML file, and writes progress back to that save file. GameStart runs GameLoad first, which fills
 * the Graph array, the software list and the resource list, and then calls LoadSave only when a
 * save file was flagged. LoadSave and SaveGame walk every category and question in the same nested
 * order. They store no identifiers, so each saved entry is matched to its question by position
 * alone. The case file's attributes are also read by position, so their order in the file is part
 * of the format.
 */
using ZaltaLix.pages;
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;

// The main class that runs the game

namespace ZaltaLix
{
    class Game
    {
        /// <summary>
        /// Both paths are fixed by the constructor, and each load or save opens the file again from
        /// these paths.
        /// </summary>
        public string caseFileDestination;
        public string saveFileDestination;
        /// <summary>
        /// When true, GameStart follows the case load with LoadSave, which overwrites question
        /// states from the save file.
        /// </summary>
        public bool saveFileLoaded;
        /// <summary>
        /// Holds one Graph per category, sized from the categoryList count and filled at the index
        /// given by each category's own attribute.
        /// </summary>
        public Graph[] g;
        /// <summary>
        /// Stays -1 unless LoadSave reads a value from the save file's first case attribute.
        /// </summary>
        public int startingCategory = -1;
        /// <summary>
        /// Stays -1 until GameStart sets it to 1; a loaded save may then replace it.
        /// </summary>
        public int caseStatus = -1;
        public string caseName;
        public SoftwareItem[] softwareList;
        public ResourceItem[] resourceList;
        //declare reference to game config settings to be kept in session until such time as the app is closed, and loaded from config file on app open
        private ConfigSettings gameSettings;
        /// <summary>
        /// Parsed with the invariant culture, so a value such as "1.5" reads the same on machines
        /// whose locale uses a decimal comma.
        /// </summary>
        private double version;

        // random number generator
        private Random rander = new Random();

        /// <summary>
        /// Stores the paths and the settings reference only; no file is opened until GameStart
        /// runs.
        /// </summary>
        public Game(string pCaseFile, string pSaveFile, bool pSaveFileLoaded, ConfigSettings pGameSettings)
        {
            caseFileDestination = pCaseFile;
            saveFileDestination = pSaveFile;
            saveFileLoaded = pSaveFileLoaded;

            //set reference to config settings passed in
            gameSettings = pGameSettings;
        }

        /// <summary>
        /// GameLoad must come before LoadSave, because LoadSave indexes into the graphs and
        /// questions that GameLoad creates.
        /// </summary>
        public void GameStart()
        {
            caseStatus = 1;
            GameLoad();
            if (saveFileLoaded == true)
            {
                LoadSave();
            }
        }

        // loads all questions
        private void GameLoad()
        {
            // open file
            int numCategories;
            XmlReaderSettings caseFileSettings = new XmlReaderSettings();
            XmlReader caseFile = XmlReader.Create(caseFileDestination, caseFileSettings);
            int categoryIndex;
            int numQuestions;
            int softwareNumber;
            string softwareName;
            string softwareText;
            string softwareImage;
            string softwareLink;
            bool softwareActive;
            string softwareManual;
            int resourceIndex;
            string resourceLabel;
            string resourceLink;
            int connectionSideIndex;


            // find number of categories, populate g
            try
            {
                // This first pass reads only the category count so that g can be allocated. The
                // reader is then closed, because the forward-only reader cannot rewind for the
                // full read.
                caseFile.ReadToFollowing("categoryList");
                caseFile.MoveToFirstAttribute();
                numCategories = Convert.ToInt32(caseFile.Value);
                g = new Graph[numCategories];
                caseFile.Close();
            }
            finally
            {
                if (caseFile != null)
                    caseFile.Dispose();
            }

            // initialize graph

            caseFile = XmlReader.Create(caseFileDestination, caseFileSettings);
            // The second reader starts again from the top of the file and reads every section in
            // one forward pass: case, softwareList, resourceList, then the categories.
            try
            {
                caseFile.ReadToFollowing("case");
                // The case element's attributes are taken by position: the first is the version,
                // the third the case name and the fifth the conclusion. The second and fourth are
                // passed over.
                caseFile.MoveToFirstAttribute();
                version = Convert.ToDouble(caseFile.Value, CultureInfo.InvariantCulture);
                caseFile.MoveToNextAttribute();
                caseFile.MoveToNextAttribute();
                caseName = Convert.ToString(caseFile.Value);
                caseFile.MoveToNextAttribute();

                //read conclusion statement from document
                caseFile.MoveToNextAttribute();
                // Written into the shared ConfigSettings object, so any other code holding the
                // same instance sees the conclusion text.
                gameSettings.Conclusion = Convert.ToString(caseFile.Value);

                caseFile.ReadToFollowing("softwareList");
                caseFile.MoveToFirstAttribute();
                int softwareItemsCount = Convert.ToInt32(caseFile.Value);
                // The count attribute sizes the array, and the loop then expects at least that
                // many software elements to follow.
                softwareList = new SoftwareItem[softwareItemsCount];
                for (int i = 0; i < softwareList.Length; i++)
                {
                    caseFile.ReadToFollowing("software");
                    caseFile.MoveToFirstAttribute();
                    softwareNumber = Convert.ToInt32(caseFile.Value);
                    caseFile.MoveToNextAttribute();
                    softwareName = Convert.ToString(caseFile.Value);
                    caseFile.MoveToNextAttribute();
                    softwareText = Convert.ToString(caseFile.Value);
                    caseFile.MoveToNextAttribute();
                    softwareImage = Convert.ToString(caseFile.Value);
                    caseFile.MoveToNextAttribute();
                    // The first attribute selects where the link points. A value of 0 resolves
                    // under the common Start Menu Programs folder, 1 resolves under
                    // Resources/programs in the current directory, and any other value gives an
                    // inactive item with an empty link.
                    if (softwareNumber == 0)
                    {
                        // For example, a value of "Tool.lnk" becomes the Start Menu folder path
                        // followed by "/Programs/Tool.lnk".
                        softwareLink = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + "/Programs/" + Convert.ToString(caseFile.Value);
                        softwareActive = true;
                    }
                    else if (softwareNumber == 1)
                    {
                        softwareLink = Directory.GetCurrentDirectory() + "/Resources/programs/" + Convert.ToString(caseFile.Value);
                        softwareActive = true;
                    }
                    else
                    {
                        softwareActive = false;
                        softwareLink = "";
                    }
                    caseFile.MoveToNextAttribute();
                    softwareManual = Convert.ToString(caseFile.Value);
                    // The case folder is passed as the directory stem that SoftwareItem prefixes
                    // to the image file name.
                    softwareList[i] = new SoftwareItem(softwareName, softwareText, softwareImage, softwareLink, softwareManual, gameSettings.CaseFolder, softwareActive);
                }



                caseFile.ReadToFollowing("resourceList");
                caseFile.MoveToFirstAttribute();
                int resourceItemsCount = Convert.ToInt32(caseFile.Value);
                resourceList = new ResourceItem[resourceItemsCount];
                for (int i = 0; i < resourceList.Length; i++)
                {
                    caseFile.ReadToFollowing("resource");
                    caseFile.MoveToFirstAttribute();
                    resourceIndex = Convert.ToInt32(caseFile.Value);
                    caseFile.MoveToNextAttribute();
                    resourceLabel = Convert.ToString(caseFile.Value);
                    caseFile.MoveToNextAttribute();
                    resourceLink = Convert.ToString(caseFile.Value);
                    // Items are stored at loop position i, not at resourceIndex. Question resource
                    // references at the later resourceIndex elements index this array by position,
                    // so resources must appear in that order in the file.
                    resourceList[i] = new ResourceItem(resourceIndex, resourceLabel, resourceLink);
                }



                // iterate through category nodes, populate questions in each graph
                int firstCategoryIndex = 0;
                // Marks the first category in file order that has at least one question. Only that
                // category's questions can start unlocked.
                bool firstLoop = false;
                for (int c = 0; c < numCategories; c++)
                {
                    caseFile.ReadToFollowing("category");
                    caseFile.MoveToFirstAttribute();
                    categoryIndex = Convert.ToInt32(caseFile.Value);
                    caseFile.MoveToNextAttribute();
                    numQuestions = Convert.ToInt32(caseFile.Value);
                    // For example, categories listing 0, 4 and 3 questions give firstCategoryIndex
                    // = 1, because the empty category is skipped.
                    if (numQuestions != 0 && !firstLoop)
                    {
                        firstCategoryIndex = c;
                        firstLoop = true;
                    }

                    // make categories, questions
                    g[categoryIndex] = new Graph(numQuestions);
                    for (int q = 0; q < numQuestions; q++)
                    {
                        g[categoryIndex].Questions[q] = new Question(q, c);
                        g[categoryIndex].Questions[q].GraphicTilt = 0;
                        // A button's attributes are read in this order: X percent, Y percent,
                        // connection count, answer count, correct answer, image link, reveal
                        // threshold, question type and resource count.
                        caseFile.ReadToFollowing("button");
                        caseFile.MoveToFirstAttribute();
                        g[categoryIndex].Questions[q].PositionPercentX = (float)Convert.ToDouble(caseFile.Value, CultureInfo.InvariantCulture);
                        caseFile.MoveToNextAttribute();
                        g[categoryIndex].Questions[q].PositionPercentY = (float)Convert.ToDouble(caseFile.Value, CultureInfo.InvariantCulture);
                        caseFile.MoveToNextAttribute();
                        // Kept in a local until the answers and feedback have been read, because
                        // the connections elements come after them in the file.
                        connectionSideIndex = Convert.ToInt32(caseFile.Value);
                        caseFile.MoveToNextAttribute();
                        // The answer count also sizes FeedbackText further down, so each question
                        // needs exactly one feedback element per answer.
                        g[categoryIndex].Questions[q].AnswerText = new string[Convert.ToInt32(caseFile.Value)];

                        caseFile.MoveToNextAttribute();
                        g[categoryIndex].Questions[q].CorrectAnswer = Convert.ToInt32(caseFile.Value);
                        caseFile.MoveToNextAttribute();
                        g[categoryIndex].Questions[q].ImageLink = Convert.ToString(caseFile.Value);
                        caseFile.MoveToNextAttribute();
                        g[categoryIndex].Questions[q].RevealThreshold = Convert.ToInt32(caseFile.Value);

                        // questions of the first category that need no prerequisites start unlocked
                        if (g[categoryIndex].Questions[q].RevealThreshold == 0 && firstCategoryIndex == c)
                        {
                            g[categoryIndex].Questions[q].questionState = Question.state.unsolved;
                        }

                        caseFile.MoveToNextAttribute();
                        g[categoryIndex].Questions[q].QuestionType = Convert.ToInt32(caseFile.Value);
                        caseFile.MoveToNextAttribute();
                        g[categoryIndex].Questions[q].Resources = new ResourceItem[Convert.ToInt32(caseFile.Value)];
                        // ReadToFollowing only moves forward, so these child elements must appear
                        // in exactly this order. An element that comes earlier than expected would
                        // be skipped, and the next question's element would be read in its place.
                        caseFile.ReadToFollowing("questionName");
                        g[categoryIndex].Questions[q].QuestionName = caseFile.ReadElementContentAsString();
                        caseFile.ReadToFollowing("instructions");
                        g[categoryIndex].Questions[q].Instructions = caseFile.ReadElementContentAsString();
                        caseFile.ReadToFollowing("questionText");
                        g[categoryIndex].Questions[q].QuestionText = caseFile.ReadElementContentAsString();

                        // load answer bank
                        for (int a = 0; a < g[categoryIndex].Questions[q].AnswerText.Length; a++)
                        {
                            caseFile.ReadToFollowing("answer");
                            g[categoryIndex].Questions[q].AnswerText[a] = caseFile.ReadElementContentAsString();
                            // Called after each answer, but only the call after the last answer
                            // sees the whole array. Up to five answers reach the Choice
                            // properties.
                            g[categoryIndex].Questions[q].SetChoices();
                        }

                        // load connections array
                        g[categoryIndex].Questions[q].Connections = new int[connectionSideIndex];
                        // Reads as many connections elements as the button's third attribute
                        // declared.
                        for (int i = 0; i < connectionSideIndex; i++)
                        {
                            caseFile.ReadToFollowing("connections");
                            g[categoryIndex].Questions[q].Connections[i] = caseFile.ReadElementContentAsInt();
                        }

                        // load feedback text array
                        g[categoryIndex].Questions[q].FeedbackText = new string[g[categoryIndex].Questions[q].AnswerText.Length];
                        for (int i = 0; i < g[categoryIndex].Questions[q].FeedbackText.Length; i++)
                        {
                            caseFile.ReadToFollowing("feedback");
                            g[categoryIndex].Questions[q].FeedbackText[i] = caseFile.ReadElementContentAsString();
                        }

                        //load resource array
                        for (int i = 0; i < g[categoryIndex].Questions[q].Resources.Length; i++)
                        {
                            caseFile.ReadToFollowing("resourceIndex");
                            // The element's integer content indexes resourceList by position. A
                            // value outside 0 to resourceList.Length - 1 throws, and the finally
                            // block still disposes the reader.
                            g[categoryIndex].Questions[q].Resources[i] = resourceList[caseFile.ReadElementContentAsInt()];
                        }
                    }
                }
                caseFile.Close();
            }
            finally
            {
                if (caseFile != null)
                    caseFile.Dispose();
            }

        }

        // loads state, justification and position for all questions
        private void LoadSave()
        {
            // open file
            XmlReaderSettings saveFileSettings = new XmlReaderSettings();
            // The save file is read in the same order SaveGame writes it, so any change to the
            // write order must be repeated here.
            XmlReader saveFile = XmlReader.Create(saveFileDestination, saveFileSettings);
            try
            {
                // read first attributes -> categoryIndex, caseStatus
                saveFile.ReadToFollowing("case");
                saveFile.MoveToFirstAttribute();
                // The first two case attributes are read by position: the category index, then the
                // case status. The profile attributes that follow them are not read.
                startingCategory = Convert.ToInt32(saveFile.Value);
                saveFile.MoveToNextAttribute();
                caseStatus = Convert.ToInt32(saveFile.Value);

                // read questions
                saveFile.ReadToFollowing("questions");
                // Questions are matched to save entries purely by their order: category by
                // category, then question by question. This requires the case file to be unchanged
                // since the save was written.
                for (int c = 0; c < g.Length; c++)
                {
                    for (int q = 0; q < g[c].Questions.Length; q++)
                    {
                        saveFile.ReadToFollowing("question");
                        saveFile.MoveToFirstAttribute();
                        // The state is stored by enum name, for example "correct". A name that is
                        // not a member of Question.state makes Enum.Parse throw.
                        g[c].Questions[q].questionState = (Question.state)Enum.Parse(typeof(Question.state), Convert.ToString(saveFile.Value));
                        saveFile.MoveToNextAttribute();
                        g[c].Questions[q].Justification = Convert.ToString(saveFile.Value);
                        saveFile.MoveToNextAttribute();
                        // bool.ToString in SaveGame writes "True" or "False", which
                        // Convert.ToBoolean accepts.
                        g[c].Questions[q].Animated = Convert.ToBoolean(saveFile.Value);
                        saveFile.MoveToNextAttribute();
                        g[c].Questions[q].LinesTraced = Convert.ToInt32(saveFile.Value);
                        saveFile.MoveToNextAttribute();
                        g[c].Questions[q].RevealBuffer = Convert.ToInt32(saveFile.Value);
                        // MoveToNextAttribute returns false when the position attributes are
                        // absent, and the question then keeps the position loaded from the case
                        // file. Malformed values are swallowed by the empty catch with the same
                        // result.
                        try
                        {
                            // positions are optional in save files
                            if (saveFile.MoveToNextAttribute())
                                g[c].Questions[q].PositionPercentX = Convert.ToSingle(saveFile.Value);
                            if (saveFile.MoveToNextAttribute())
                                g[c].Questions[q].PositionPercentY = Convert.ToSingle(saveFile.Value);
                        }
                        catch
                        {
                            // do nothing
                        }
                    }
                }
                saveFile.Close();
            }
            finally
            {
                if (saveFile != null)
                    saveFile.Dispose();
            }



            // update category completion records
            foreach (Graph gr in g)
            {
                // The counters are recomputed from the restored states, because GameLoad built
                // every Graph with zero completions.
                gr.UpdateCompletionRecords();
            }
        }

        // saves state, justification and position for all questions
        public void SaveGame(int pCategoryIndex, int pCaseStatus, ConfigSettings pSettings)
        {
            XmlWriterSettings saveFileSettings = new XmlWriterSettings();
            saveFileSettings.Indent = true;
            saveFileSettings.IndentChars = "\t";
            // XmlWriter.Create replaces any existing file at this path, so each call rewrites the
            // whole save.
            XmlWriter saveFile = XmlWriter.Create(saveFileDestination, saveFileSettings);
            try
            {
                saveFile.WriteStartDocument();
                saveFile.WriteStartElement("case");
                // The first two attributes must stay categoryIndex and caseStatus, in that order,
                // because LoadSave reads them by position.
                saveFile.WriteAttributeString("categoryIndex", "" + pCategoryIndex);
                saveFile.WriteAttributeString("caseStatus", "" + pCaseStatus);
                saveFile.WriteAttributeString("profileFirst", pSettings.FirstName);
                saveFile.WriteAttributeString("profileLast", pSettings.LastName);
                saveFile.WriteAttributeString("profileMail", pSettings.Email);

                // count total number of questions in game
                int totalNumQuestions = 0;
                for (int i = 0; i < g.Length; i++)
                {
                    totalNumQuestions += g[i].Questions.Length;
                }

                saveFile.WriteStartElement("questions");
                for (int i = 0; i < g.Length; i++)
                {
                    for (int j = 0; j < g[i].Questions.Length; j++)
                    {
                        saveFile.WriteStartElement("question");
                        // Concatenating the enum with a string gives its member name, which
                        // LoadSave parses back with Enum.Parse.
                        saveFile.WriteAttributeString("questionState", "" + g[i].Questions[j].questionState);
                        saveFile.WriteAttributeString("justification", g[i].Questions[j].Justification);
                        saveFile.WriteAttributeString("animated", "" + g[i].Questions[j].Animated);
                        saveFile.WriteAttributeString("linesTraced", "" + g[i].Questions[j].LinesTraced);
                        saveFile.WriteAttributeString("revealBuffer", "" + g[i].Questions[j].RevealBuffer);
                        // The positions are formatted with the current culture, and LoadSave's
                        // Convert.ToSingle reads them with the current culture too.
                        saveFile.WriteAttributeString("positionPercentX", "" + g[i].Questions[j].PositionPercentX);
                        saveFile.WriteAttributeString("positionPercentY", "" + g[i].Questions[j].PositionPercentY);
                        saveFile.WriteEndElement();
                    }
                }
                // WriteEndDocument closes the still-open questions and case elements before the
                // writer is closed.
                saveFile.WriteEndDocument();
                saveFile.Close();
            }
            finally
            {
                if (saveFile != null)
                    saveFile.Dispose();
            }
        }
    }
}
