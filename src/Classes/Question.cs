/*
 * Holds one question's content, layout and progress, as filled in by the case loader and updated
 * by save loading. Its position is kept both as a percentage of the page and in pixels, and two
 * methods convert between them for a given page size. SetChoices copies up to five answers into
 * the separate Choice properties used to populate the dropdown. The state enum tracks progress,
 * and the save file stores its member names.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

// A data structure representing a single question.

namespace ZaltaLix
{
    public class Question
    {
        /// <summary>
        /// A public field rather than a property. It starts as hidden, and the loader and saves
        /// change it directly.
        /// </summary>
        public state questionState;
        private int questionIndex;
        private int categoryIndex;
        private int correctAnswer;
        private string questionText;
        private string[] answerText;
        private int questionType;
        private string[] feedbackText;
        private string imageLink;
        /// <summary>
        /// These two percentages are the stored layout. They come from the case file, may be
        /// overridden by a save, and are written back on save.
        /// </summary>
        private double positionPercentX; //percentage of the page width
        private double positionPercentY; //percentage of the page height
        /// <summary>
        /// These pixel values are derived from the percentages for the current page size and are
        /// not written to the save file.
        /// </summary>
        private double positionX; //the pixel distance X the origin is from the top left corner.
        private double positionY; //the pixel distance Y the origin is from the top left corner.
        private double buttonHeight;
        private double buttonWidth;
        private float graphicTilt;
        private int[] connections;
        private string questionName;
        private string instructions;
        private ResourceItem[] resources;
        /// <summary>
        /// The case loader compares this with 0: a question in the first non-empty category starts
        /// unsolved only when its threshold is 0.
        /// </summary>
        private int revealThreshold;
        private string justification;
        private int fileSubmitCount;
        private bool animated;
        private int linesTraced;
        /// <summary>
        /// Saved and restored along with the question's state, justification, animated flag and
        /// traced-line count.
        /// </summary>
        private int revealBuffer;

        // choices to populate the answer dropdown menu
        private string choice1;
        private string choice2;
        private string choice3;
        private string choice4;
        private string choice5;


        // accessors and mutators
        public int QuestionIndex
        {
            get { return questionIndex; }
            set { questionIndex = value; }
        }
        public int CategoryIndex
        {
            get { return categoryIndex; }
            set { categoryIndex = value; }
        }
        public int CorrectAnswer
        {
            get { return correctAnswer; }
            set { correctAnswer = value; }
        }
        public string QuestionText
        {
            get { return questionText; }
            set { questionText = value; }
        }
        public string[] AnswerText
        {
            get { return answerText; }
            set { answerText = value; }
        }
        public int QuestionType
        {
            get { return questionType; }
            set { questionType = value; }
        }
        public string[] FeedbackText
        {
            get { return feedbackText; }
            set { feedbackText = value; }
        }
        public string ImageLink
        {
            get { return imageLink; }
            set { imageLink = value; }
        }
        public double ButtonHeight
        {
            get { return buttonHeight; }
            set { buttonHeight = value; }
        }
        public double ButtonWidth
        {
            get { return buttonWidth; }
            set { buttonWidth = value; }
        }
        public float GraphicTilt
        {
            get { return graphicTilt; }
            set { graphicTilt = value; }
        }
        public int[] Connections
        {
            get { return connections; }
            set { connections = value; }
        }
        public string QuestionName
        {
            get { return questionName; }
            set { questionName = value; }
        }
        public string Instructions
        {
            get { return instructions; }
            set { instructions = value; }
        }
        public ResourceItem[] Resources
        {
            get { return resources; }
            set { resources = value; }
        }
        public int RevealThreshold
        {
            get { return revealThreshold; }
            set { revealThreshold = value; }
        }
        public string Justification
        {
            get { return justification; }
            set { justification = value; }
        }
        public int FileSubmitCount
        {
            get { return fileSubmitCount; }
            set { fileSubmitCount = value; }
        }
        public bool Animated
        {
            get { return animated; }
            set { animated = value; }
        }
        public int LinesTraced
        {
            get { return linesTraced; }
            set { linesTraced = value; }
        }
        public int RevealBuffer
        {
            get { return revealBuffer; }
            set { revealBuffer = value; }
        }
        public double PositionPercentX
        {
            get { return positionPercentX; }
            set { positionPercentX = value; }
        }
        public double PositionPercentY
        {
            get { return positionPercentY; }
            set { positionPercentY = value; }
        }
        public double PositionX
        {
            get { return positionX; }
            set { positionX = value; }
        }
        public double PositionY
        {
            get { return positionY; }
            set { positionY = value; }
        }
        /// <summary>
        /// Converts the stored percentages to pixels for a page of the given size. For example,
        /// width 800 and PositionPercentX 25 give positionX = 8 × 25 = 200.
        /// </summary>
        public void CalculateRelativePosition(double pWidth, double pHeight)
        {
            positionX = (pWidth / 100.0) * this.PositionPercentX;
            positionY = (pHeight / 100.0) * this.PositionPercentY;
        }
        /// <summary>
        /// The inverse of CalculateRelativePosition. For example, positionX 200 on width 800 gives
        /// 0.25, which is cast to float and then scaled to 25. The float cast can leave small
        /// rounding differences from the original percentage.
        /// </summary>
        public void CalculatePositionPercent(double pWidth, double pHeight)
        {
            positionPercentX = (float)(positionX / pWidth) * 100.0;
            positionPercentY = (float)(positionY / pHeight) * 100.0;
        }
        public string Choice1
        {
            get { return choice1; }
            set { choice1 = value; }
        }
        public string Choice2
        {
            get { return choice2; }
            set { choice2 = value; }
        }
        public string Choice3
        {
            get { return choice3; }
            set { choice3 = value; }
        }
        public string Choice4
        {
            get { return choice4; }
            set { choice4 = value; }
        }
        public string Choice5
        {
            get { return choice5; }
            set { choice5 = value; }
        }

        /// <summary>
        /// Each new question starts hidden, with zeroed counters and not animated. The loader then
        /// sets the remaining fields from the case file.
        /// </summary>
        public Question(int pQuestionIndex, int pCategoryIndex)
        {
            questionIndex = pQuestionIndex;
            categoryIndex = pCategoryIndex;
            animated = false;
            linesTraced = 0;
            revealBuffer = 0;
            fileSubmitCount = 0;
            questionState = state.hidden;
        }

        // populate answer choices for the dropdown menu
        public void SetChoices()
        {
            // AnswerText must be set before this is called. The nested checks fill one choice per
            // existing answer: three answers set Choice1 to Choice3 and leave Choice4 and Choice5
            // unchanged.
            if (answerText.Length > 0)
            {
                choice1 = answerText[0];
                if (answerText.Length > 1)
                {
                    choice2 = answerText[1];
                    if (answerText.Length > 2)
                    {
                        choice3 = answerText[2];
                        if (answerText.Length > 3)
                        {
                            choice4 = answerText[3];
                            if (answerText.Length > 4)
                            {
                                choice5 = answerText[4];
                            }
                        }
                    }
                }
            }
        }

        // enumeration of question states
        public enum state
        {
            unsolved,
            hidden,
            waitingForJustification,
            incorrect,
            correct,
        }
    }
}
