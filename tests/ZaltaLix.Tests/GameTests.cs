/*
 * Exercises Game against a case file deployed beside the test binaries. Each test starts a Game
 * through Start, and some save it and start again from the save file, then check the categories,
 * questions, software and resources that were loaded. Some tests write an edited copy of the case
 * file into the temporary folder so that a single attribute varies. The folder is created in the
 * constructor and deleted in Dispose, so no save file or edited copy outlives a test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Xunit;
using ZaltaLix.classes;

namespace ZaltaLix.Tests
{
    public class GameTests : IDisposable
    {
        /// <summary>
        /// Case file read by most tests; it has to be copied under case/ next to the test assembly.
        /// </summary>
        private readonly string caseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "case", "caseFile.ipardata");
        /// <summary>
        /// A GUID makes the folder unique, and xUnit builds a new class instance for each test, so
        /// tests never share a save file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ZaltaLix.Tests." + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Shared by Game and SaveGame. After loading, the tests read Conclusion back from it, the
        /// second argument reappears as the prefix of software image paths, and the three profile
        /// values are expected as save-file attributes.
        /// </summary>
        private readonly ConfigSettings settings = new ConfigSettings("RALNOVIO Directive", "/staging/testcase/", new CategoryItem[0], "Ada", "Byron", "ada@example.org", "testcase", "", "");

        public GameTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // A recursive delete removes the save file and any edited case file copies with the
            // folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// pSaveFileLoaded chooses between starting fresh from the case file and resuming from the
        /// save file. The save path is the same for every call, so a later Start reads what an
        /// earlier SaveGame wrote.
        /// </summary>
        private Game Start(string pCaseFile, bool pSaveFileLoaded)
        {
            Game game = new Game(pCaseFile, Path.Combine(folder, "saveFile.ipardata"), pSaveFileLoaded, settings);
            // GameStart does the loading, so the Game's lists and categories are read only after
            // this call.
            game.GameStart();
            return game;
        }

        [Fact]
        public void NewCaseLoadsEveryPartOfTheCaseFile()
        {
            Game game = Start(caseFile, false);

            Assert.Equal("The Missing Ledger", game.caseName);
            Assert.Equal("The clerk moved the ledger.", settings.Conclusion);
            Assert.Equal(1, game.caseStatus);

            // The inactive second entry ends up with empty Link and Manual, while the active one
            // gets paths under Resources.
            Assert.Equal(2, game.softwareList.Length);
            Assert.True(game.softwareList[0].Active);
            Assert.EndsWith("/Resources/programs/viewer.exe", game.softwareList[0].Link);
            Assert.EndsWith("/Resources/manuals/viewer.pdf", game.softwareList[0].Manual);
            Assert.Equal("/staging/testcase/case/viewer.png", game.softwareList[0].Image);
            Assert.False(game.softwareList[1].Active);
            Assert.Equal("", game.softwareList[1].Link);
            Assert.Equal("", game.softwareList[1].Manual);

            Assert.Equal(2, game.resourceList.Length);
            Assert.EndsWith("/case/assets/files/log.txt", game.resourceList[0].Link);
            Assert.Equal("Access log", game.resourceList[0].Text);
            Assert.Equal("https://example.org", game.resourceList[1].Link);

            // The third category has no questions and is kept as an empty array rather than
            // dropped.
            Assert.Equal(3, game.g.Length);
            Question ledger = game.g[0].Questions[0];
            Assert.Equal("The ledger", ledger.QuestionName);
            Assert.Equal("Read the log.", ledger.Instructions);
            Assert.Equal("Who last held the ledger?", ledger.QuestionText);
            // CorrectAnswer 1 points at "The clerk", the second entry of AnswerText, which Choice2
            // also holds.
            Assert.Equal(new[] { "The manager", "The clerk" }, ledger.AnswerText);
            Assert.Equal("The clerk", ledger.Choice2);
            Assert.Equal(1, ledger.CorrectAnswer);
            Assert.Equal(new[] { "The manager was away.", "The log names the clerk." }, ledger.FeedbackText);
            Assert.Equal(new[] { 2 }, ledger.Connections);
            // Resources are checked against entries of resourceList, in the case file's order,
            // which is why desk lists the link before the log.
            Assert.Equal(new[] { game.resourceList[0] }, ledger.Resources);
            Assert.Equal("ledger.png", ledger.ImageLink);
            Assert.Equal(2, ledger.QuestionType);
            Assert.Equal(10, ledger.PositionPercentX);
            Assert.Equal(20, ledger.PositionPercentY);

            Question desk = game.g[0].Questions[1];
            Assert.Empty(desk.AnswerText);
            Assert.Equal(new[] { -1 }, desk.Connections);
            Assert.Equal(new[] { game.resourceList[1], game.resourceList[0] }, desk.Resources);
            Assert.Equal(1, desk.RevealThreshold);

            Assert.Equal("Report what you found.", game.g[1].Questions[0].QuestionText);
            Assert.Empty(game.g[2].Questions);

            // only the first category's questions that need no prerequisites start unlocked
            Assert.Equal(Question.state.unsolved, ledger.questionState);
            Assert.Equal(Question.state.hidden, desk.questionState);
            Assert.Equal(Question.state.hidden, game.g[1].Questions[0].questionState);
        }

        [Fact]
        public void SavedGameResumesWhereItWasLeft()
        {
            Game game = Start(caseFile, false);
            Question ledger = game.g[0].Questions[0];
            // Changes states and drawing fields in two categories, including fractional positions,
            // so the save has to carry each of them.
            ledger.questionState = Question.state.correct;
            ledger.Justification = "The log names the clerk.";
            ledger.Animated = true;
            ledger.LinesTraced = 1;
            ledger.PositionPercentX = 12.5;
            ledger.PositionPercentY = 33.25;
            game.g[0].Questions[1].questionState = Question.state.correct;
            game.g[0].Questions[1].RevealBuffer = 1;
            game.g[1].Questions[0].questionState = Question.state.waitingForJustification;

            // The first two arguments come back as the categoryIndex and caseStatus attributes, as
            // the final assertion checks.
            game.SaveGame(1, (int)GameState.Closed, settings);
            // A new Game over the same case file, now told to read the save file, has to rebuild
            // everything from the two files combined.
            Game resumed = Start(caseFile, true);

            Assert.Equal(1, resumed.startingCategory);
            Assert.Equal(2, resumed.caseStatus);
            Question resumedLedger = resumed.g[0].Questions[0];
            Assert.Equal(Question.state.correct, resumedLedger.questionState);
            Assert.Equal("The log names the clerk.", resumedLedger.Justification);
            Assert.True(resumedLedger.Animated);
            Assert.Equal(1, resumedLedger.LinesTraced);
            Assert.Equal(12.5, resumedLedger.PositionPercentX);
            Assert.Equal(33.25, resumedLedger.PositionPercentY);
            Assert.Equal(1, resumed.g[0].Questions[1].RevealBuffer);
            Assert.Equal(Question.state.waitingForJustification, resumed.g[1].Questions[0].questionState);
            // A question saved while waiting for justification comes back with an empty
            // Justification, not null.
            Assert.Equal("", resumed.g[1].Questions[0].Justification);

            // These values follow from the restored states: both questions of category 0 are
            // correct, which gives a counter of 2.
            Assert.True(resumed.g[0].Completed);
            Assert.Equal(2, resumed.g[0].CompletionCounter);
            Assert.False(resumed.g[1].Completed);

            // the main menu reads the profile back from the save file
            XElement saved = XElement.Load(Path.Combine(folder, "saveFile.ipardata"));
            // Reads each attribute by name, so a missing one shows up as a null in the compared
            // array.
            Assert.Equal(new[] { "1", "2", "Ada", "Byron", "ada@example.org" }, Array.ConvertAll(new[] { "categoryIndex", "caseStatus", "profileFirst", "profileLast", "profileMail" }, a => (string)saved.Attribute(a)));
        }

        [Fact]
        public void SaveFileWithoutPositionsKeepsTheCaseFilePositions()
        {
            Game game = Start(caseFile, false);
            // Only RevealBuffer is changed before saving. The loop then strips the position
            // attributes from every saved question, so the loader has to fall back on the case
            // file.
            game.g[0].Questions[1].RevealBuffer = 1;
            game.SaveGame(0, 1, settings);
            XElement saved = XElement.Load(Path.Combine(folder, "saveFile.ipardata"));
            foreach (XElement question in saved.Descendants("question"))
            {
                question.SetAttributeValue("positionPercentX", null);
                question.SetAttributeValue("positionPercentY", null);
            }
            saved.Save(Path.Combine(folder, "saveFile.ipardata"));

            // RevealBuffer still comes from the save, while 50 and 60 come from the case file.
            Question desk = Start(caseFile, true).g[0].Questions[1];

            Assert.Equal(1, desk.RevealBuffer);
            Assert.Equal(50, desk.PositionPercentX);
            Assert.Equal(60, desk.PositionPercentY);
        }

        [Fact]
        public void CaseFileDecimalsReadTheSameUnderACommaCulture()
        {
            string decimals = Path.Combine(folder, "caseFile.ipardata");
            // The copy swaps the ledger's whole-number coordinates for decimals written with a
            // dot.
            File.WriteAllText(decimals, File.ReadAllText(caseFile).Replace("x=\"10\" y=\"20\"", "x=\"10.5\" y=\"20.25\""));
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator and a dot for grouping, so parsing "10.5"
            // with the thread culture would give 105.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Question ledger = Start(decimals, false).g[0].Questions[0];

                Assert.Equal(10.5, ledger.PositionPercentX);
                Assert.Equal(20.25, ledger.PositionPercentY);
            }
            finally
            {
                // Restored even when an assertion throws, so later tests on this thread run under
                // the original culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FirstCategoryWithQuestionsStartsUnlockedWhenEarlierOnesAreEmpty()
        {
            string emptyFirst = Path.Combine(folder, "caseFile.ipardata");
            // Declaring zero questions for category 0 makes it load empty.
            File.WriteAllText(emptyFirst, File.ReadAllText(caseFile).Replace("<category index=\"0\" questions=\"2\">", "<category index=\"0\" questions=\"0\">"));

            Game game = Start(emptyFirst, false);

            Assert.Empty(game.g[0].Questions);
            // The unlock then passes to category 1, whose only question starts unsolved instead of
            // hidden.
            Assert.Equal(Question.state.unsolved, game.g[1].Questions[0].questionState);
        }
    }
}
