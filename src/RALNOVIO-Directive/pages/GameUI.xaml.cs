/*
 * Runs the main game page. It loads a case through Game, builds one navigation toggle per category
 * and two identically laid out corkboards, and draws each category's evidence as image buttons
 * with trace lines, check icons and state-coloured dots. Clicking evidence opens an overlay whose
 * layout depends on the question type; correct answers pass through AnswerActiveQuestionCorrectly,
 * which reveals connected questions, and ReturnToBoard redraws the board and unlocks the next
 * category once the completion count reaches the question count. Dragging moves evidence and
 * stores its position relative to the canvas size. All handlers share activeCategory and
 * activeIndex, and the case folder under directoryStem is zipped for saving and exporting.
 */
using ZaltaLix.AuxiliaryClasses;
using ZaltaLix.classes;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ZaltaLix.pages
{
    public partial class GameUI : Page
    {
        // Declare game structure
        Game myGame;
        /// <summary>
        /// Category whose board is shown. It stays -1 until the first navigation click, and
        /// BoardNavigation_Click uses that -1 to draw the first board without a transition.
        /// </summary>
        int activeCategory = -1;
        /// <summary>
        /// Position in the active category's Questions array of the question open in the overlay.
        /// It is set on mouse up from the button content and read by every answer and submit
        /// handler.
        /// </summary>
        int activeIndex = -1;
        /// <summary>
        /// Case folder root; image paths, the active folder and the submitted-files folder are all
        /// built by appending to it.
        /// </summary>
        string directoryStem;
        ConfigSettings gameSettings;

        // Declare variables concerning boards
        Grid departureBoard;
        /// <summary>
        /// The board that stays visible. departureBoard only holds the outgoing category while a
        /// transition animates, and it is redrawn from the category being left.
        /// </summary>
        Grid arrivalBoard;

        /// <summary>
        /// Set only in Window_Loaded, so a size change before loading never tries to draw while
        /// activeCategory is still -1.
        /// </summary>
        bool windowLoaded = false;

        /// <summary>
        /// Both arrays hold the five fixed answer buttons, so loops can enable, hide or recolour
        /// them by slot 0 to 4. These slots match CorrectAnswer and each button's Tag.
        /// </summary>
        Button[] JustifyChoiceArray;
        Button[] MultipleChoiceArray;

        /// <summary>
        /// Non-null only while the tool window is open. Its Closed handler sets it back to null,
        /// which is how ToolBox_Click acts as a toggle.
        /// </summary>
        ToolWindow toolBoxWindow;
        Process softwareProcess;

        // Declare dragging variables
        bool dragging = false;
        /// <summary>
        /// True when the page was built from an existing save. It changes which board opens first
        /// and whether Close Case is added at start.
        /// </summary>
        bool saveFileLoaded = false;
        /// <summary>
        /// Set by ExitToMain_Click and cleared by ExitCancel_Click. It decides whether closing the
        /// save confirmation leaves the page or only hides the dialog.
        /// </summary>
        bool returningToMain = false;
        /// <summary>
        /// Starts true on mouse down and is cleared once the drag passes the distance threshold. A
        /// short press therefore opens the question on release, while a real drag does not.
        /// </summary>
        bool openQuestionOK = false;

        /// <summary>
        /// The question being dragged. Buttons are rebuilt on every redraw, so the drag follows the
        /// Question object rather than any control.
        /// </summary>
        Question draggedEvidence;
        /// <summary>
        /// Pointer offset inside the pressed button, kept so the evidence moves with the same grip
        /// point.
        /// </summary>
        float displaceX;
        float displaceY;
        /// <summary>
        /// Position at mouse down, used as the reference for the drag distance test.
        /// </summary>
        int originalPositionX = 0;
        int originalPositionY = 0;

        //Constructor
        public GameUI(string pDirectoryStem, bool pSaveFileLoaded, ConfigSettings pSettings)
        {
            windowLoaded = false;
            saveFileLoaded = pSaveFileLoaded;

            InitializeComponent();
            // Sets an application-wide arrow cursor override for this page.
            Mouse.OverrideCursor = Cursors.Arrow;

            // Initialize game structure.
            directoryStem = pDirectoryStem;
            gameSettings = pSettings;
            // Game gets the case file and save file paths inside the active subfolder, plus the
            // loaded-save flag and the settings.
            myGame = new Game(directoryStem + "/active/caseFile.ipardata", directoryStem + "/active/saveFile.ipardata", pSaveFileLoaded, pSettings);
            // GameStart has to run before the boards and tabs are set up, because
            // InitializeStartState and the drawing code read the myGame.g entries and their
            // question states.
            myGame.GameStart();

            // Campaign Board Initilize
            InitializeConspiracyBoards();
            // One toggle is added per configured category, in order. A navigation child's position
            // therefore equals its category index, and InitializeStartState,
            // ProgressToNextCategory and ReturnToBoard rely on that.
            InitializeBoardNavigation(pSettings.Categories);

            // Runs after the tabs exist, because it enables and disables them.
            InitializeStartState();

            // The first board is chosen and drawn on Loaded. The canvas has no actual size before
            // layout, and question positions are computed from that size.
            this.Loaded += new RoutedEventHandler(Window_Loaded);
        }

        /// <summary>
        /// Decides which category tabs start enabled, adds Close Case for a finished loaded save,
        /// fills the two choice button arrays and sets the conclusion text.
        /// </summary>
        private void InitializeStartState()
        {
            // Every category tab starts disabled. Only the first myGame.g.Length children are
            // touched, and the rules below only ever turn tabs on.
            for (int i = 0; i < myGame.g.Length; i++) { NavigationPanel.Children[i].IsEnabled = false; } //Safeguard against out of specific language version

            // The first category is open whenever it has questions.
            if (myGame.g[0].Questions.Length > 0) { NavigationPanel.Children[0].IsEnabled = true; }

            // A tab opens when the category before it is completed and it has questions of its
            // own. For example, with category 0 completed and category 1 holding four questions,
            // tab 1 is enabled.
            for (int i = 1; i < myGame.g.Length; i++)
            {
                if (myGame.g[i - 1].Completed == true && myGame.g[i].Questions.Length > 0) { NavigationPanel.Children[i].IsEnabled = true; }
            }

            // Any category with at least one non-hidden question is enabled as well, so questions
            // already revealed in a save keep their tab open.
            for (int i = 0; i < myGame.g.Length; i++)
            {
                for (int j = 0; j < myGame.g[i].Questions.Length; j++)
                {
                    if (myGame.g[i].Questions[j].questionState != Question.state.hidden) { NavigationPanel.Children[i].IsEnabled = true; }
                }
            }

            // Special Case for Loaded Game.
            if (saveFileLoaded == true)
            {
                // Walks backwards to the last category that has questions. The flag makes only
                // that first match count, and if that category is completed the case is ready to
                // close.
                bool lastCategoryFound = false;

                for (int i = myGame.g.Length - 1; i >= 0; i--)
                {
                    if (myGame.g[i].Questions.Length > 0 && lastCategoryFound == false)
                    {
                        lastCategoryFound = true;
                        if (myGame.g[i].Completed == true) { AddCloseCaseButton(); }
                    }
                }
            }

            // Initialize Question Choice Array
            JustifyChoiceArray = new Button[5];
            // Slot order matters: slot i is answer i, so CorrectAnswer and each button's Tag index
            // straight into these arrays.
            JustifyChoiceArray[0] = JustifyChoice1;
            JustifyChoiceArray[1] = JustifyChoice2;
            JustifyChoiceArray[2] = JustifyChoice3;
            JustifyChoiceArray[3] = JustifyChoice4;
            JustifyChoiceArray[4] = JustifyChoice5;

            MultipleChoiceArray = new Button[5];
            MultipleChoiceArray[0] = MultipleChoice1;
            MultipleChoiceArray[1] = MultipleChoice2;
            MultipleChoiceArray[2] = MultipleChoice3;
            MultipleChoiceArray[3] = MultipleChoice4;
            MultipleChoiceArray[4] = MultipleChoice5;

            // Files For Close Case
            ConclusionText.Text = gameSettings.Conclusion;
        }

        /// <summary>
        /// Runs once layout is done. A loaded save opens its stored starting category; otherwise
        /// the first enabled tab is clicked. Calling BoardNavigation_Click directly draws that
        /// board without animation because activeCategory is still -1.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            windowLoaded = true;

            if (saveFileLoaded == true)
            {
                // myGame.startingCategory is used as a navigation child index, so it must be a
                // valid category position.
                BoardNavigation_Click(NavigationPanel.Children[myGame.startingCategory], new RoutedEventArgs());
            }
            else
            {
                for (int i = 0; i < NavigationPanel.Children.Count; ++i)
                {
                    // break stops after the first enabled tab, so only one board is drawn.
                    if (NavigationPanel.Children[i].IsEnabled == true) { BoardNavigation_Click(NavigationPanel.Children[i], new RoutedEventArgs()); break; }
                }
            }
        }

        /// <summary>
        /// Question positions are stored relative to the canvas size, so the active board is
        /// redrawn at the new size. The departure board is hidden because it would keep the old
        /// layout.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (windowLoaded == true)
            {
                DrawToCanvas(gameSettings.Categories[activeCategory], arrivalBoard);
                departureBoard.Opacity = 0;
            }
            
        }

        // Conspiracy Boards and Category Tab Handeler
        private void InitializeConspiracyBoards()
        {
            // Builds two boards with the same child order: the canvas at 0, the left and right
            // strips at 1 and 2, the bottom strip at 3 and the title label at 4. DrawToCanvas,
            // ReturnToBoard and the drag code find the canvas and label by these positions.
            departureBoard = new Grid();
            arrivalBoard = new Grid();

            // The bottom margin is larger than the other three sides, leaving extra space below
            // each board.
            Thickness tMargins = new Thickness(20, 20, 20, 80);

            departureBoard = new Grid
            {
                Background = (Brush)new BrushConverter().ConvertFrom("#D3B185"),
                Margin = tMargins,
                Visibility = Visibility.Visible
            };

            // Verticle
            departureBoard.Children.Add(new Canvas { Margin = new Thickness(25) });
            // The canvas margin of 25 equals the strip width and height, so evidence is drawn
            // inside the frame the strips form.
            departureBoard.Children.Add(new Grid { Width = 25, HorizontalAlignment = HorizontalAlignment.Left, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966") });
            departureBoard.Children.Add(new Grid { Width = 25, HorizontalAlignment = HorizontalAlignment.Right, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966") });
            
            // Horizontal
            departureBoard.Children.Add(new Grid { Height = 25, VerticalAlignment = VerticalAlignment.Bottom, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966") });
            // The title label lies over the top edge; DrawToCanvas sets its text to the category
            // name.
            departureBoard.Children.Add(new Label { Margin = new Thickness(2, 0, 0, 0), Foreground = Brushes.White, Height = 25, VerticalAlignment = VerticalAlignment.Top, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966"), FontWeight = FontWeights.Bold });


            // Same layout as departureBoard, so either board can be passed to DrawToCanvas.
            arrivalBoard = new Grid
            {
                Background = (Brush)new BrushConverter().ConvertFrom("#D3B185"),
                Margin = tMargins,
                Visibility = Visibility.Visible
            };

            // Verticle
            arrivalBoard.Children.Add(new Canvas { Margin = new Thickness(25) });
            arrivalBoard.Children.Add(new Grid { Width = 25, HorizontalAlignment = HorizontalAlignment.Left, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966") });
            arrivalBoard.Children.Add(new Grid { Width = 25, HorizontalAlignment = HorizontalAlignment.Right, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966") });
            
            // Horizontal
            arrivalBoard.Children.Add(new Grid { Height = 25, VerticalAlignment = VerticalAlignment.Bottom, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966") });
            arrivalBoard.Children.Add(new Label { Margin = new Thickness(2, 0, 0, 0), Foreground = Brushes.White, Height = 25, VerticalAlignment = VerticalAlignment.Top, Background = (Brush)new BrushConverter().ConvertFrom("#CB9966"), FontWeight = FontWeights.Bold });

            // Event Handler for Drag to Move
            departureBoard.PreviewMouseMove += DragToMove_PreviewMouseMove;
            // Move and release handlers sit on the boards, not on the buttons. A drag keeps
            // working when the pointer slips off the evidence or when the button is rebuilt during
            // a redraw.
            arrivalBoard.PreviewMouseMove += DragToMove_PreviewMouseMove;
            departureBoard.MouseUp += DragToMove_PreviewMouseUp;
            arrivalBoard.MouseUp += DragToMove_PreviewMouseUp;

            // Add boards to Canvas
            ConspiracyBoardLayer.Children.Add(departureBoard);
            // Both boards share one layer; which one is seen depends on the transition animations
            // and opacity.
            ConspiracyBoardLayer.Children.Add(arrivalBoard);
        }

        /// <summary>
        /// Each toggle carries its CategoryItem as DataContext, so the click handler can read the
        /// category index back.
        /// </summary>
        private void InitializeBoardNavigation(CategoryItem[] pCategoryList)
        {
            Style buttonStyle = this.FindResource("buttonBoardNavigator") as Style;
            ToggleButton tempButton;

            for (int i = 0; i < pCategoryList.Length; i++)
            {
                tempButton = new ToggleButton // Temporary Designator
                {
                    Content = pCategoryList[i].CategoryName,
                    Style = buttonStyle
                };

                tempButton.DataContext = gameSettings.Categories[i];

                NavigationPanel.Children.Add(tempButton);
                tempButton.Click += new RoutedEventHandler(BoardNavigation_Click);
            }
        }
        // Navigate conspiracy boards per Category Tabs.
        private void BoardNavigation_Click(object sender, RoutedEventArgs e)
        {
            // Unchecks every tab, the Close Case toggle included, so only the clicked one shows as
            // checked.
            foreach (ToggleButton n in NavigationPanel.Children)
            {
                n.IsChecked = false;
            }

            ToggleButton tempButton = sender as ToggleButton;
            tempButton.IsChecked = true;
            // The category comes from the tab's DataContext, not from its position in the panel.
            CategoryItem tempCategory = (CategoryItem)tempButton.DataContext;

            int originIndex = activeCategory;
            activeCategory = tempCategory.CategoryIndex;

            // The first call has no board to leave and only draws the arrival board. Later calls
            // animate from the previous category.
            if (originIndex != -1) { BoardTransitionHandler(originIndex, activeCategory); }
            else { DrawToCanvas(gameSettings.Categories[activeCategory], arrivalBoard); }
        }
        // Create animation transition effects when changing conspiracy board,
        private void BoardTransitionHandler(int pOriginIndex, int pDestinationIndex)
        {
            // Clicking the tab already shown does nothing. Moving to a lower index slides the old
            // board out right and brings the new one in from the left; moving higher does the
            // reverse. For example, going from category 2 to 0 takes the first branch.
            if (pOriginIndex == pDestinationIndex) { return; }
            else if (pOriginIndex > pDestinationIndex)
            {
                departureBoard.Opacity = 100;
                departureBoard.IsHitTestVisible = false; // Fixes bug when you begin dragging a piece of evidence and then immediately switch to another board.
                // The departure board is redrawn with the old category, so the board sliding out
                // shows the category being left.
                DrawToCanvas(gameSettings.Categories[pOriginIndex], departureBoard);
                departureBoard.AnimationExitRight();

                arrivalBoard.Opacity = 100;
                // activeCategory already equals pDestinationIndex here, because the caller sets it
                // before calling.
                DrawToCanvas(gameSettings.Categories[activeCategory], arrivalBoard);
                arrivalBoard.AnimationEnterLeft();
            }
            else
            {
                departureBoard.Opacity = 100;
                DrawToCanvas(gameSettings.Categories[pOriginIndex], departureBoard);
                departureBoard.AnimationExitLeft();

                arrivalBoard.Opacity = 100;
                DrawToCanvas(gameSettings.Categories[activeCategory], arrivalBoard);
                arrivalBoard.AnimationEnterRight();
            }
        }
        // Adds all evidence, trace lines and other graphical elements to the specified conspiracy board.
        private void DrawToCanvas(CategoryItem pCategory, Grid pGrid)
        {
            // Clearing the canvas rebuilds everything from the question data, so repeated calls on
            // drags and resizes never stack old controls.
            Canvas conspiracyBoard = pGrid.Children[0] as Canvas; // Static Element 0 is the Canvas
            conspiracyBoard.Children.Clear();

            Label tempLabel = pGrid.Children[4] as Label; // Static Element 4 is the Label
            tempLabel.Content=pCategory.CategoryName;

            Style buttonStyle = this.FindResource("buttonCanvas") as Style;

            // The first pass adds one button per question in array order, with hidden ones present
            // but invisible. ReturnToBoard relies on canvas child k being the button for
            // Questions[k].
            foreach (var question in myGame.g[pCategory.CategoryIndex].Questions) // Iterate over questions to add to Canvas
            {
                Button tempButton;
                // The image path is the case folder plus the question's ImageLink, built as an
                // absolute URI.
                BitmapImage tempImage = new BitmapImage(new Uri(directoryStem + "/" + question.ImageLink, UriKind.Absolute));
                RenderOptions.SetBitmapScalingMode(tempImage, BitmapScalingMode.HighQuality); // Application Thumbnails DecodePixelWidth Fails On WXP.
                double imageWidth = tempImage.Width;
                double imageHeight = tempImage.Height;
                // Thumbnails are fitted into an 80 by 80 box with the image's aspect ratio kept.
                double maxThumbnailLength = 80;

                // Portrait image: height becomes 80 and width scales down. For example, 100 by 200
                // gives 40 by 80.
                if (tempImage.Height > tempImage.Width)
                {
                    imageHeight = maxThumbnailLength;
                    imageWidth = maxThumbnailLength / tempImage.Height * tempImage.Width;
                    if (imageWidth > maxThumbnailLength)
                    {
                        imageWidth = maxThumbnailLength;
                        imageHeight = maxThumbnailLength / imageWidth * imageHeight;
                    }
                }
                else
                {
                    // Landscape or square image: width becomes 80. For example, 160 by 120 gives
                    // 80 by 60.
                    imageWidth = maxThumbnailLength;
                    imageHeight = maxThumbnailLength / tempImage.Width * tempImage.Height;
                    if (imageHeight > maxThumbnailLength)
                    {
                        imageHeight = maxThumbnailLength;
                        imageWidth = maxThumbnailLength / imageHeight * imageWidth;
                    }
                }

                // These stored sizes are reused by the check icon placement, the drag edge limits
                // and the overlay opening animation.
                question.ButtonWidth = imageWidth;
                question.ButtonHeight = imageHeight;

                // The button content is the question index, which DragToMove_PreviewMouseUp casts
                // back into activeIndex.
                tempButton = new Button // Temporary Designator
                {
                    Content = question.QuestionIndex,
                    Width = question.ButtonWidth,
                    Height = question.ButtonHeight,
                    Style = buttonStyle,
                    Background = new ImageBrush(tempImage)
                };

                // Converts the question's stored relative position into pixels for this canvas, so
                // the canvas must already be laid out for positions to come out right.
                question.CalculateRelativePosition(conspiracyBoard.ActualWidth, conspiracyBoard.ActualHeight);

                // The button is offset 8 pixels up and left of the stored point. The same point is
                // where trace lines start and where the state dot is placed.
                Canvas.SetLeft(tempButton, question.PositionX - 8);
                Canvas.SetTop(tempButton, question.PositionY - 8);
                tempButton.RenderTransformOrigin = new Point(0.1, 0.1);
                // Only press and release are handled on the button; movement is tracked on the
                // board.
                tempButton.PreviewMouseDown += DragToMove_PreviewMouseDown;
                tempButton.PreviewMouseUp += DragToMove_PreviewMouseUp;

                // Hidden questions still get a button, which keeps the canvas child order aligned
                // with the Questions array.
                if (question.questionState == Question.state.hidden)
                {
                    tempButton.Visibility = Visibility.Hidden;
                }
                tempButton.DataContext = question;

                conspiracyBoard.Children.Add(tempButton);
            }

            // The second pass adds a check icon for each correct question, 20 pixels in from the
            // right and bottom of the stored point plus the thumbnail size.
            foreach (var question in myGame.g[pCategory.CategoryIndex].Questions) // Add all icons.
            {
                if (question.questionState == Question.state.correct) // Only add icon for correct questions
                {
                    Image tempImage = new Image();
                    tempImage.Width = 20;

                    BitmapImage tempBit = new BitmapImage();
                    tempBit.BeginInit();
                    tempBit.UriSource = new Uri("pack://application:,,,/graphics/iconPostItCheck.png");
                    tempBit.EndInit();

                    tempImage.Source = tempBit;
                    Canvas.SetLeft(tempImage, question.PositionX + question.ButtonWidth - 20);
                    Canvas.SetTop(tempImage, question.PositionY + question.ButtonHeight - 20);

                    conspiracyBoard.Children.Add(tempImage);
                }
            }

            // The third pass draws a line from each correct question to every connected question
            // that is not hidden.
            foreach (var question in myGame.g[pCategory.CategoryIndex].Questions) // Iterate over questions to draw trace lines
            {
                if (question.questionState == Question.state.correct)
                {
                    foreach (int connectionIndex in question.Connections)
                    {
                        // Connections are 1-based and may be negative; the absolute value minus
                        // one gives the array position. For example, 3 and -3 both name
                        // Questions[2].
                        var connectedQuestion = myGame.g[pCategory.CategoryIndex].Questions[Math.Abs(connectionIndex) - 1];

                        if (connectedQuestion.questionState != Question.state.hidden)
                        {
                            Line connectingLine = new Line();
                            connectingLine.Stroke = Brushes.DarkSlateGray;
                            connectingLine.StrokeThickness = 1;
                            connectingLine.IsHitTestVisible = false;

                            connectingLine.X1 = question.PositionX;
                            connectingLine.Y1 = question.PositionY;
                            connectingLine.X2 = connectedQuestion.PositionX;
                            connectingLine.Y2 = connectedQuestion.PositionY;

                            // Set the Z-Index of the lines to be above the posted evidence.
                            Panel.SetZIndex(connectingLine, 2);

                            // Only non-negative connections add a visible line. Negative ones
                            // still raise LinesTraced below and still reveal questions in
                            // AnswerActiveQuestionCorrectly, but draw nothing.
                            if(connectionIndex >= 0)
                            {
                                conspiracyBoard.Children.Add(connectingLine);
                            }

                            // Animate the Tracing of the Line
                            if (question.LinesTraced < question.Connections.Length)
                            {
                                //Counter to prevent animation when a line already exists on the board.
                                question.LinesTraced += 1;
                                // LinesTraced counts drawn connections per question across every
                                // redraw. Lines animate only until the count reaches
                                // Connections.Length; after that, redraws such as those during a
                                // drag show the lines without animation.
                                if(connectionIndex >= 0) { connectingLine.AnimationTraceLine(); }
                            }
                        }
                    }
                }
            }
            
            // Draw small circle at the corner of each corner of each question to make it stand out.
            foreach (var question in myGame.g[pCategory.CategoryIndex].Questions) // Iterate 
            {
                // The fourth pass adds a 10-pixel dot per question, coloured by state: green for
                // correct, blue for unsolved, red for incorrect, gold for waiting for
                // justification, and transparent for hidden or any other state.
                Ellipse tempCircle = new Ellipse();

                // Set Color of Ellipse
                if (question.questionState == Question.state.correct)
                {
                    tempCircle.Fill = Brushes.Green;
                    tempCircle.Stroke = Brushes.LightGreen;
                }
                else if (question.questionState == Question.state.unsolved)
                {
                    tempCircle.Fill = Brushes.Blue;
                    tempCircle.Stroke = Brushes.LightBlue;
                }
                else if (question.questionState == Question.state.incorrect)
                {
                    tempCircle.Fill = Brushes.Red;
                    tempCircle.Stroke = Brushes.LightSalmon;
                }
                else if (question.questionState == Question.state.waitingForJustification)
                {
                    tempCircle.Fill = Brushes.Gold;
                    tempCircle.Stroke = Brushes.Yellow;
                }
                else
                {
                    tempCircle.Fill = Brushes.Transparent;
                    tempCircle.Stroke = Brushes.Transparent;
                }
                tempCircle.StrokeThickness = 1.5;

                tempCircle.Width = 10;
                tempCircle.Height = 10;

                // The dot ignores hit testing, so clicks reach the evidence button underneath.
                tempCircle.IsHitTestVisible = false;

                // Set the Z-Index to be at the very bottom.
                Canvas.SetLeft(tempCircle, question.PositionX - 4);
                Canvas.SetTop(tempCircle, question.PositionY - 4);

                // Z-index 0 keeps the dots below the trace lines, which use 2.
                Panel.SetZIndex(tempCircle, 0);

                conspiracyBoard.Children.Add(tempCircle);
            }
        }

        // Progress current category to next level when current category is completed.
        private void ProgressToNextCategory(int pCategoryIndex)
        {
            // Unlocks the next category that has questions, skipping empty ones by recursion, and
            // adds Close Case when it runs past the last category. Example: with four categories,
            // finishing category 2 while category 3 is empty recurses with 3, which then adds
            // Close Case.
            if (pCategoryIndex + 1 >= gameSettings.Categories.Length) { AddCloseCaseButton(); return; }
            else if (myGame.g[pCategoryIndex + 1].Questions.Length > 0)
            {
                // Works because a navigation child's position equals its category index.
                NavigationPanel.Children[pCategoryIndex + 1].IsEnabled = true;

                for (int i = 0; i < myGame.g[pCategoryIndex + 1].Questions.Length; ++i)
                {
                    // Questions with a RevealThreshold of 0 need no correct neighbours, so they
                    // become unsolved as soon as the category opens. The others wait for
                    // AnswerActiveQuestionCorrectly.
                    if (myGame.g[pCategoryIndex + 1].Questions[i].RevealThreshold == 0)
                    {
                        myGame.g[pCategoryIndex + 1].Questions[i].questionState = Question.state.unsolved; // Reveal any category 2 that doesn't require dependency completion first.
                    }
                }
            }
            else { ProgressToNextCategory(pCategoryIndex + 1); } //Skip over
        }

        // Add close case button
        private void AddCloseCaseButton()
        {
            // The Close Case toggle is appended after all category tabs and opens the export
            // overlay instead of a board. ReturnToBoard recognises it by its content text.
            Style buttonStyle = this.FindResource("buttonBoardNavigatorExport") as Style;
            ToggleButton closeCaseButton = new ToggleButton
            {
                Content = "Close Case",
                Style = buttonStyle
            };

            NavigationPanel.Children.Add(closeCaseButton);
            closeCaseButton.Click += new RoutedEventHandler(CloseCase_Click);
        }

        // Handle Close Case Click And Return
        private void CloseCase_Click(object sender, RoutedEventArgs e)
        {
            // Fades in the export overlay, lets it take clicks and shows the case name.
            ExportLayer.AnimationFadeIn();
            ExportLayer.IsHitTestVisible = true;
            ClosingCaseName.Text = myGame.caseName;
        }
        /// <summary>
        /// Fades the export overlay out and stops it catching clicks, so the board underneath
        /// responds again.
        /// </summary>
        private void CloseCaseReturn_Click(object sender, RoutedEventArgs e)
        {
            ExportLayer.AnimationFadeOut();
            ExportLayer.IsHitTestVisible = false;
        }

        /// <summary>
        /// Clicking the dimmed buffer around the question overlay closes it through ReturnToBoard.
        /// </summary>
        private void ExitBuffer_Click(object sender, RoutedEventArgs e)
        {
            ReturnToBoard();
        }

        // Close All Open Overlap Screens
        private void ReturnToBoard()
        {
            // Closes the question overlay and its dim buffer, hides the proceed graphic, then
            // updates the board for the question that was open. It needs a valid activeIndex, so
            // it only makes sense after a question has been opened.
            DynamicLayer.AnimationFadeOut();
            DynamicLayer.IsHitTestVisible = false;
            DynamicBuffer.AnimationFadeOut();
            DynamicBuffer.IsHitTestVisible = false;

            // Once You Return to Main Conspiracy Board Trigger Animation Load
            HideProceed();

            // For a correct or waiting question, the board is redrawn to show its icon and lines.
            // Each connected question not yet marked Animated then gets the pull-in animation.
            if (myGame.g[activeCategory].Questions[activeIndex].questionState == Question.state.correct || myGame.g[activeCategory].Questions[activeIndex].questionState == Question.state.waitingForJustification)
            {
                // Reload main conspiracy board in case the reward pin needs to be added.
                DrawToCanvas(gameSettings.Categories[activeCategory], arrivalBoard);

                for (int i = 0; i < myGame.g[activeCategory].Questions[activeIndex].Connections.Length; ++i)
                {
                    // A connected question is animated on each return until it is unsolved, at
                    // which point Animated is set so later returns skip it. A neighbour that is
                    // still hidden is animated too, but its button is invisible.
                    if (myGame.g[activeCategory].Questions[Math.Abs(myGame.g[activeCategory].Questions[activeIndex].Connections[i]) - 1].Animated == false)
                    {
                        if (myGame.g[activeCategory].Questions[Math.Abs(myGame.g[activeCategory].Questions[activeIndex].Connections[i]) - 1].questionState == Question.state.unsolved)
                        {
                            myGame.g[activeCategory].Questions[Math.Abs(myGame.g[activeCategory].Questions[activeIndex].Connections[i]) - 1].Animated = true;
                        }

                        float tempTilt = myGame.g[activeCategory].Questions[Math.Abs(myGame.g[activeCategory].Questions[activeIndex].Connections[i]) - 1].GraphicTilt;
                        Canvas tempCanvas = arrivalBoard.Children[0] as Canvas;
                        int targetIndex = Math.Abs(myGame.g[activeCategory].Questions[activeIndex].Connections[i]) - 1;
                        // Canvas child index equals question position because DrawToCanvas adds
                        // the question buttons first and in order. The redraw just above ensures
                        // these are the current buttons.
                        Button targetButton = tempCanvas.Children[Math.Abs(targetIndex)] as Button;
                        targetButton.AnimationEvidencePullIn(tempTilt);
                    }
                }
            }

            // Progress category if category is closed out.
            if (myGame.g[activeCategory].CompletionCounter >= myGame.g[activeCategory].Questions.Length && myGame.g[activeCategory].Completed == false)
            {
                // Runs once per category: the completion count has reached the question count,
                // Completed is still false, and Completed is set at the end of this block.
                ProgressToNextCategory(activeCategory);

                ToggleButton tempButton = new ToggleButton();

                // The last enabled tab is taken as whatever just unlocked, either the next
                // category or the Close Case toggle added at the end.
                for (int i = NavigationPanel.Children.Count - 1; i >= 0; --i)
                {
                    if ((NavigationPanel.Children[i] as ToggleButton).IsEnabled == true)
                    {
                        tempButton = (ToggleButton)NavigationPanel.Children[i];
                        break;
                    }
                }

                // Close Case is detected by its content text, so this string must match the one in
                // AddCloseCaseButton.
                if ((string)tempButton.Content == "Close Case") { NotificationText.Text = "The investigation has been completed.\nYou can now conclude the investigation."; }
                else { NotificationText.Text = "The \"" + tempButton.Content + "\" category is now available."; };

                // The notification grows out from the unlocked tab's position, given relative to
                // the board layer's size. This is skipped when the last enabled tab is the current
                // category.
                if (tempButton != (NavigationPanel.Children[activeCategory] as ToggleButton))
                {
                    GeneralTransform tempTransform = tempButton.TransformToAncestor(NavigationPanel);
                    Point tempPoint = tempTransform.Transform(new Point(0, 0));
                    NotificationGrid.AnimationMaximizeFade((tempPoint.X - (ConspiracyBoardLayer.ActualWidth / 2)), (tempPoint.Y + (ConspiracyBoardLayer.ActualHeight / 2)));
                }
                myGame.g[activeCategory].Completed = true;
            }
        }
        private void DebugButton2_Click(object sender, RoutedEventArgs e)
        {
        }

        // Events Handling For Drag to Move
        private void DragToMove_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only one drag runs at a time; a second press during a drag is ignored.
            if (dragging == false)
            {
                dragging = true;

                draggedEvidence = (sender as Button).DataContext as Question;
                // Offset of the pointer inside the pressed button.
                displaceX = (float)e.GetPosition(sender as Button).X;
                displaceY = (float)e.GetPosition(sender as Button).Y;

                originalPositionX = (int)(draggedEvidence.PositionX);
                originalPositionY = (int)(draggedEvidence.PositionY);

                // The press is treated as a click until movement shows otherwise.
                openQuestionOK = true;
            }
        }
        private void DragToMove_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (dragging == true)
            {
                // The new position is the pointer on the board minus the grip offset and a further
                // 17 pixels. It is stored on the question and converted to a percentage of the
                // canvas size.
                Point mousePosition = e.GetPosition(arrivalBoard);
                draggedEvidence.PositionX = (float)mousePosition.X - displaceX - 17;
                draggedEvidence.PositionY = (float)mousePosition.Y - displaceY - 17;
                draggedEvidence.CalculatePositionPercent((arrivalBoard.Children[0] as Canvas).ActualWidth, (arrivalBoard.Children[0] as Canvas).ActualHeight);

                // Squared distance avoids a square root, and 80 means just under 9 pixels. For
                // example, moving 6 across and 7 down gives 85, which cancels opening the question
                // on release.
                int distanceSquared = (int)(Math.Pow(originalPositionX - draggedEvidence.PositionX, 2) + Math.Pow(originalPositionY - draggedEvidence.PositionY, 2));
                if (distanceSquared > 80) { openQuestionOK = false; }

                //  Check Limits
                if (draggedEvidence.PositionX < 10)
                {
                    // Each limit clamps the position, recomputes the percentage and ends the drag,
                    // so touching an edge drops the evidence there. The left and top limit is 10
                    // pixels.
                    dragging = false;
                    draggedEvidence.PositionX = 10;
                    draggedEvidence.CalculatePositionPercent((arrivalBoard.Children[0] as Canvas).ActualWidth, (arrivalBoard.Children[0] as Canvas).ActualHeight);
                }
                if (draggedEvidence.PositionY < 10)
                {
                    dragging = false;
                    draggedEvidence.PositionY = 10;
                    draggedEvidence.CalculatePositionPercent((arrivalBoard.Children[0] as Canvas).ActualWidth, (arrivalBoard.Children[0] as Canvas).ActualHeight);
                }
                // 25px for margin + 18px for border = 43, -1 to ensure outside edge of button is flush with internal border of canvas.
                if (draggedEvidence.PositionX + draggedEvidence.ButtonWidth > arrivalBoard.ActualWidth - 43)
                {
                    dragging = false;
                    // Example: on a board 600 wide with an 80-wide thumbnail, PositionX is set to
                    // 600 - 43 - 1 - 80 = 476.
                    draggedEvidence.PositionX = arrivalBoard.ActualWidth - 43 - 1 - draggedEvidence.ButtonWidth;
                    draggedEvidence.CalculatePositionPercent((arrivalBoard.Children[0] as Canvas).ActualWidth, (arrivalBoard.Children[0] as Canvas).ActualHeight);
                }
                if (draggedEvidence.PositionY + draggedEvidence.ButtonHeight > arrivalBoard.ActualHeight - 43)
                {
                    dragging = false;
                    draggedEvidence.PositionY = arrivalBoard.ActualHeight - 43 - 1 - draggedEvidence.ButtonHeight;
                    draggedEvidence.CalculatePositionPercent((arrivalBoard.Children[0] as Canvas).ActualWidth, (arrivalBoard.Children[0] as Canvas).ActualHeight);
                }

                // Redrawn on every move, which rebuilds all buttons, lines and dots at the new
                // position.
                DrawToCanvas(gameSettings.Categories[activeCategory], arrivalBoard);
            }
        }
        private void DragToMove_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Called by both the button's preview event and the board's mouse up. Whichever comes
            // first ends the drag, and only a Button sender can open a question.
            if (dragging == true)
            {
                dragging = false;

                Button questionButton = sender as Button;
                if (openQuestionOK && questionButton != null)
                {
                    Question tempQuestion = questionButton.DataContext as Question;

                    Point midPoint = new Point(tempQuestion.PositionX, tempQuestion.PositionY);

                    // activeIndex comes from the button content, which is the question index.
                    // QuestionIndex must therefore equal the question's position in its category's
                    // Questions array.
                    activeIndex = (int)questionButton.Content;
                    DynamicLayer.IsHitTestVisible = true;
                    // The overlay grows from the centre of the clicked button, given as an offset
                    // from the board layer's centre.
                    DynamicLayer.AnimationMaximize((midPoint.X + questionButton.Width / 2) - (ConspiracyBoardLayer.ActualWidth / 2), ((midPoint.Y + questionButton.Height / 2) - (ConspiracyBoardLayer.ActualHeight / 2)));
                    DynamicBuffer.IsHitTestVisible = true;
                    DynamicBuffer.AnimationFadeInPartial(0.2);

                    // LoadQuestion fills the overlay before its DataContext is set; both read
                    // activeCategory and activeIndex.
                    LoadQuestion();
                    DynamicLayer.DataContext = myGame.g[activeCategory].Questions[activeIndex];

                    // Handle Instructions
                    if (string.IsNullOrEmpty(myGame.g[activeCategory].Questions[activeIndex].Instructions)) { InstructionsField.Visibility = Visibility.Hidden; }
                    else { InstructionsField.Visibility = Visibility.Visible; }
                }
            }
        }
        // Ignore right "Right-Click" clicking.
        private void RightMouseHandler(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the right-click from reaching other handlers.
            e.Handled = true; // Ignore Right-Mouse Click on Main Canvas
        }

        // For Pulling Up Question Details Box After Clicking On An Icon
        private void LoadQuestion()
        {
            // Every type layer is hidden first, so only the one chosen by the switch below is
            // shown.
            DynamicLayer1.Visibility = Visibility.Hidden;
            DynamicLayer2.Visibility = Visibility.Hidden;
            DynamicLayer3.Visibility = Visibility.Hidden;
            DynamicLayer4.Visibility = Visibility.Hidden;
            DynamicLayer5.Visibility = Visibility.Hidden;

            // Text from the previous question is cleared because the same controls serve every
            // question.
            JustificationTextBox.Text = "";
            FeedbackText.Text = "";
            ResponseText.Text = "";
            ConfirmationText.Text = "";

            // All ten answer buttons start disabled, hidden and grey; the type branch below
            // decides which to show.
            for (int i = 0; i < 5; ++i) // Set All 5 Possible Answer to Disabled
            {
                JustifyChoiceArray[i].IsEnabled = false;
                MultipleChoiceArray[i].IsEnabled = false;
            }
            // Make all question choices invisible.
            for (int i = 0; i < 5; ++i)
            {
                JustifyChoiceArray[i].Visibility = Visibility.Hidden;
                MultipleChoiceArray[i].Visibility = Visibility.Hidden;

                JustifyChoiceArray[i].BorderBrush = Brushes.Gray;
                MultipleChoiceArray[i].BorderBrush = Brushes.Gray;
            }

            // Enable only when something is unanswered.
            if (myGame.g[activeCategory].Questions[activeIndex].questionState != Question.state.correct && !(myGame.g[activeCategory].Questions[activeIndex].questionState == Question.state.waitingForJustification))
            {
                // Answers can be picked only while the question is neither correct nor waiting for
                // a justification. Unsolved, incorrect and any other state allow retries.
                for (int i = 0; i < 5; ++i)
                {
                    JustifyChoiceArray[i].IsEnabled = true;
                    MultipleChoiceArray[i].IsEnabled = true;
                }
            }
            else // If already answered correctly hilight the correct answer.
            {
                for (int i = 0; i < 5; ++i)
                {
                    // For an answered question, the button in the CorrectAnswer slot gets a green
                    // border in both sets.
                    if (i == myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer)
                    {
                        JustifyChoiceArray[i].BorderBrush = Brushes.MediumSpringGreen;
                        MultipleChoiceArray[i].BorderBrush = Brushes.MediumSpringGreen;
                    }
                }
            }

            TaskScrollViewer.ScrollToTop();

            // At the end where the general elements for all questions are.
            Question tempQuestion = myGame.g[activeCategory].Questions[activeIndex];

            // Handle Resources list.
            if (tempQuestion.Resources.Length > 0)
            {
                // The resource list binds straight to the question's Resources array and is hidden
                // when that array is empty.
                resourceListBox.ItemsSource = tempQuestion.Resources;
                resourceListBox.Visibility = Visibility.Visible;
            }
            else
            {
                resourceListBox.Visibility = Visibility.Hidden;
            }

            // Handle the static task and resource layer.
            if (tempQuestion.QuestionType == (int)QuestionTypes.EmailClient || tempQuestion.QuestionType == (int)QuestionTypes.BrowserClient)
            {
                // Email and browser questions hide the shared task and resource panels. The close
                // button moves to fixed margins that differ between these two types and all
                // others.
                StaticResourceLayer.Visibility = Visibility.Hidden;
                StaticTaskLayer.Visibility = Visibility.Hidden;

                if (tempQuestion.QuestionType == (int)QuestionTypes.EmailClient)
                {
                    ButtonClose.Margin = new Thickness(0, -535, -485, 0);
                }
                else
                {
                    ButtonClose.Margin = new Thickness(0, -435, -485, 0);
                }
                
            }
            else
            {
                StaticResourceLayer.Visibility = Visibility.Visible;
                StaticTaskLayer.Visibility = Visibility.Visible;
                ButtonClose.Margin = new Thickness(0, -535, -735, 0);
            }

            // Segregate Multiple Choice Type
            switch (tempQuestion.QuestionType)
            {
                // Types not listed show no type layer.
                default:
                    break;

                case (int)QuestionTypes.MultipleChoiceExplain: // Multiple Choice + Explain
                    // Multiple choice with explanation uses layer 1. The justification box stays
                    // disabled unless the correct answer has already been picked.
                    DynamicLayer1.Visibility = Visibility.Visible;

                    // Disable to prevent student from accidentally closing window after they've submitted a response.
                    JustificationTextBox.IsEnabled = false;
                    // ResponseText shows the stored justification, which stays empty until one is
                    // submitted.
                    ResponseText.Text = myGame.g[activeCategory].Questions[activeIndex].Justification;

                    if (myGame.g[activeCategory].Questions[activeIndex].questionState == Question.state.correct)
                    {
                        FeedbackText.Text = "\"" + ConvertIntToLetter(myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer) + "\" is the correct response.";
                        JustificationTextBox.IsEnabled = true;
                    }
                    else if (myGame.g[activeCategory].Questions[activeIndex].questionState == Question.state.waitingForJustification)
                    {
                        Keyboard.Focus(JustificationTextBox);
                        FeedbackText.Text = "\"" + ConvertIntToLetter(myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer) + "\" is the correct response. Please explain why.";
                        JustificationTextBox.IsEnabled = true;

                    }

                    // If it already exists. Let Student Improve Answer.
                    if (myGame.g[activeCategory].Questions[activeIndex].Justification != "")
                    {
                        JustificationTextBox.Text = myGame.g[activeCategory].Questions[activeIndex].Justification;
                    }

                    // Choices are shown one at a time up to the number of answer texts, and their
                    // shared height shrinks as the count grows: 248, 123, 82, 60 and 48 for one to
                    // five choices. More than five answer texts still show only five buttons.
                    if (tempQuestion.AnswerText.Length > 0)
                    {
                        JustifyChoice1.Visibility = Visibility.Visible;

                        if (tempQuestion.AnswerText.Length > 1)
                        {
                            JustifyChoice2.Visibility = Visibility.Visible;

                            if (tempQuestion.AnswerText.Length > 2)
                            {
                                JustifyChoice3.Visibility = Visibility.Visible;
                                
                                if (tempQuestion.AnswerText.Length > 3)
                                {
                                    JustifyChoice4.Visibility = Visibility.Visible;
                                
                                    if (tempQuestion.AnswerText.Length > 4)
                                    {
                                        JustifyChoice5.Visibility = Visibility.Visible;
                                    
                                        // 5 Choices
                                        JustifyChoice1.Height = 48;
                                        JustifyChoice2.Height = 48;
                                        JustifyChoice3.Height = 48;
                                        JustifyChoice4.Height = 48;
                                        JustifyChoice5.Height = 48;
                                    }
                                    else
                                    {
                                        // 4 Choices
                                        JustifyChoice1.Height = 60;
                                        JustifyChoice2.Height = 60;
                                        JustifyChoice3.Height = 60;
                                        JustifyChoice4.Height = 60;
                                    }

                                }
                                else
                                {
                                    //3 Choices
                                    JustifyChoice1.Height = 82;
                                    JustifyChoice2.Height = 82;
                                    JustifyChoice3.Height = 82;
                                }
                            }
                            else
                            {
                                //2 Choices
                                JustifyChoice1.Height = 123;
                                JustifyChoice2.Height = 123;
                            }
                        }
                        else
                        {
                            // 1 Choice
                            JustifyChoice1.Height = 248;
                        }
                    }
                    break;

                case (int)QuestionTypes.MultipleChoice:
                    // Plain multiple choice uses layer 2. A correct question shows the feedback
                    // stored for its correct answer.
                    DynamicLayer2.Visibility = Visibility.Visible;

                    if (myGame.g[activeCategory].Questions[activeIndex].questionState == Question.state.correct)
                    {
                        FeedbackText.Text = "\"" + ConvertIntToLetter(myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer) + "\" is the correct response.";
                        ResponseText.Text = myGame.g[activeCategory].Questions[activeIndex].FeedbackText[myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer];
                    }

                    // Same pattern with heights 262, 131, 87, 64.5 and 51 for one to five choices.
                    if (tempQuestion.AnswerText.Length > 0)
                    {
                        MultipleChoice1.Visibility = Visibility.Visible;

                        if (tempQuestion.AnswerText.Length > 1)
                        {
                            MultipleChoice2.Visibility = Visibility.Visible;

                            if (tempQuestion.AnswerText.Length > 2)
                            {
                                MultipleChoice3.Visibility = Visibility.Visible;
                                
                                if (tempQuestion.AnswerText.Length > 3)
                                {
                                    MultipleChoice4.Visibility = Visibility.Visible;
                                
                                    if (tempQuestion.AnswerText.Length > 4)
                                    {
                                        MultipleChoice5.Visibility = Visibility.Visible;
                                        
                                        // Assumes 5 Choices or less.
                                        MultipleChoice1.Height = 51;
                                        MultipleChoice2.Height = 51;
                                        MultipleChoice3.Height = 51;
                                        MultipleChoice4.Height = 51;
                                        MultipleChoice5.Height = 51;
                                    }
                                    else
                                    {
                                        // 4 Choices
                                        MultipleChoice1.Height = 64.5;
                                        MultipleChoice2.Height = 64.5;
                                        MultipleChoice3.Height = 64.5;
                                        MultipleChoice4.Height = 64.5;
                                    }

                                }
                                else
                                {
                                    //3 Choices
                                    MultipleChoice1.Height = 87;
                                    MultipleChoice2.Height = 87;
                                    MultipleChoice3.Height = 87;
                                }
                            }
                            else
                            {
                                //2 Choices
                                MultipleChoice1.Height = 131;
                                MultipleChoice2.Height = 131;
                            }
                        }
                        else
                        {
                            // 1 Choice
                            MultipleChoice1.Height = 262;
                        }
                    }

                    break;

                case (int)QuestionTypes.ShortAnswer:
                    // A short answer is kept in Justification. The stored text fills both the
                    // input box and the response area, so a reopened question shows what was sent.
                    ResponseText.Text = myGame.g[activeCategory].Questions[activeIndex].Justification;
                    ShortAnswerTextBox.Text = myGame.g[activeCategory].Questions[activeIndex].Justification;

                    if (myGame.g[activeCategory].Questions[activeIndex].questionState == Question.state.correct)
                    {
                        FeedbackText.Text = "Submitted Answer:";
                    }

                    DynamicLayer3.Visibility = Visibility.Visible;
                    break;

                case (int)QuestionTypes.FileSubmit:
                    // Load the number of files submitted and print them on the screen.
                    int tempCount;
                    
                    // For file questions, Justification holds the submitted file count as text,
                    // with empty meaning none; for example, "3" shows "3 files submitted."
                    // Convert.ToInt32 throws FormatException on text that is not a number.
                    if (Convert.ToString(myGame.g[activeCategory].Questions[activeIndex].Justification) == "") { tempCount = 0; }
                    else { tempCount = Convert.ToInt32(myGame.g[activeCategory].Questions[activeIndex].Justification); }

                    if (tempCount > 0)
                    {
                        if (tempCount == 1) { FeedbackText.Text = "1 file submitted."; }
                        else { FeedbackText.Text = tempCount + " files submitted."; }
                    }
                    DynamicLayer4.Visibility = Visibility.Visible;
                    break;

                case (int)QuestionTypes.EmailClient:
                    // Email questions use layer 5; answering them goes through Mail_Click.
                    DynamicLayer5.Visibility = Visibility.Visible;
                    break;
            }
        }
        // Handle when student answers the question correctly.
        private void AnswerActiveQuestionCorrectly()
        {
            // The completion counter rises only the first time a question becomes correct, so
            // reopening and resubmitting never counts twice. ReturnToBoard compares this counter
            // with the question count to unlock the next category.
            if (myGame.g[activeCategory].Questions[activeIndex].questionState != Question.state.correct) // Prevent Recounting of Questions on Top Level Category.
            {
                myGame.g[activeCategory].CompletionCounter += 1;
                // The proceed graphic is shown only on that first correct answer.
                DisplayProceed();
            }
            myGame.g[activeCategory].Questions[activeIndex].questionState = Question.state.correct;

            // Each connected question that is still hidden gains one point in RevealBuffer and
            // turns unsolved when the buffer reaches its RevealThreshold. For example, a threshold
            // of 2 needs two correct questions that list it as a connection.
            for (int i = 0; i < myGame.g[activeCategory].Questions[activeIndex].Connections.Length; ++i)
            {
                Question connectedQuestion = myGame.g[activeCategory].Questions[Math.Abs(myGame.g[activeCategory].Questions[activeIndex].Connections[i]) - 1];

                if (connectedQuestion.questionState == Question.state.hidden) // Only Reveal Targets That Remain Hidden.
                {
                    connectedQuestion.RevealBuffer += 1;

                    if (connectedQuestion.RevealBuffer >= connectedQuestion.RevealThreshold)
                    {
                        connectedQuestion.questionState = Question.state.unsolved;
                    }
                }
            }
        }

        // Handle Choice Clicks.
        private void MultipleChoice_Click(object sender, RoutedEventArgs e)
        {
            Button tempButton = sender as Button;

            // Each answer button's Tag holds its 0-based choice index, which is compared with
            // CorrectAnswer.
            if (Convert.ToInt32(tempButton.Tag) == myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer)
            {
                // For Correct Answer
                CorrectResponse(tempButton);
            }
            else
            {
                // For Incorrect Answer
                IncorrectResponse(tempButton);
            }
        }
        private void IncorrectResponse(Button pInputButton)
        {
            // A wrong pick turns that button red and shows the feedback stored for that choice.
            // The other buttons stay enabled so the student can try again.
            pInputButton.BorderBrush = Brushes.Red;
            FeedbackText.Text = "\"" + ConvertIntToLetter(Convert.ToInt32(pInputButton.Tag)) + "\" is not correct.";
            ResponseText.Text = myGame.g[activeCategory].Questions[activeIndex].FeedbackText[Convert.ToInt32(pInputButton.Tag)];

            FeedbackText.Text = "\"" + ConvertIntToLetter(Convert.ToInt32(pInputButton.Tag)) + "\" is not correct.";
            ResponseText.Text = myGame.g[activeCategory].Questions[activeIndex].FeedbackText[Convert.ToInt32(pInputButton.Tag)];
        }
        private void CorrectResponse(Button pInputButton)
        {
            // Shut off All Buttons.
            for (int i = 0; i < 5; ++i)
            {
                // A correct pick disables every answer button in both sets, so no further choice
                // can be made.
                JustifyChoiceArray[i].IsEnabled = false;
                MultipleChoiceArray[i].IsEnabled = false;
            }

            pInputButton.BorderBrush = Brushes.MediumSpringGreen;
            FeedbackText.Text = "\"" + ConvertIntToLetter(myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer) + "\" is the correct response.";
            ResponseText.Text = "";

            FeedbackText.Text = "\"" + ConvertIntToLetter(myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer) + "\" is the correct response.";
            // The response area ends up showing the feedback stored for the correct answer.
            ResponseText.Text = myGame.g[activeCategory].Questions[activeIndex].FeedbackText[myGame.g[activeCategory].Questions[activeIndex].CorrectAnswer];

            // Check for Further action.
            if (myGame.g[activeCategory].Questions[activeIndex].QuestionType == (int)QuestionTypes.MultipleChoice)
            {
                // Plain multiple choice is finished here. Any other type that reaches this point
                // waits for a justification, and SubmitJustification_Click then turns it into a
                // correct answer.
                AnswerActiveQuestionCorrectly();
            }
            else
            {
                // The question becomes waitingForJustification, which keeps the answer buttons
                // locked when the overlay is reopened.
                FeedbackText.Text += " Please explain why.";
                myGame.g[activeCategory].Questions[activeIndex].questionState = Question.state.waitingForJustification;
                JustificationTextBox.IsEnabled = true;
                Keyboard.Focus(JustificationTextBox);
            }
        }

        // Helper Function
        private string ConvertIntToLetter(int pInput)
        {
            // Maps choice indices 0 to 3 to A to D; every other value, including 4 and negatives,
            // gives E.
            if (pInput == 0) { return "A"; }
            else if (pInput == 1) { return "B"; }
            else if (pInput == 2) { return "C"; }
            else if (pInput == 3) { return "D"; }
            else { return "E"; }
        }

        // Handle Justification Submission
        private void SubmitJustification_Click(object sender, RoutedEventArgs e)
        {
            // Stores the text as the justification and marks the question correct. A resubmitted
            // improvement takes the same path but does not raise the completion count again.
            myGame.g[activeCategory].Questions[activeIndex].Justification = JustificationTextBox.Text;
            ResponseText.Text = JustificationTextBox.Text;
            ConfirmationText.Text = "The response has been submitted.";

            AnswerActiveQuestionCorrectly();

            // Scroll Task to Bottom.
            TaskScrollViewer.ScrollToBottom();
        }
        private void Justification_KeyDown(Object sender, KeyEventArgs e)
        {
            // Enter submits only when the box has text, and keyboard focus is cleared before
            // submitting.
            if (e.Key == Key.Return && JustificationTextBox.Text != "")
            {
                Keyboard.ClearFocus();
                SubmitJustification_Click(sender, e);
            }
        }

        // Handle Short Answer Submission 
        private void ShortAnswer_KeyDown(Object sender, KeyEventArgs e)
        {
            // Enter submits the short answer only when the box has text, and keyboard focus is
            // cleared before submitting.
            if (e.Key == Key.Return && ShortAnswerTextBox.Text != "")
            {
                Keyboard.ClearFocus();
                SubmitShortAnswer_Click(sender, e);
            }
        }
        private void SubmitShortAnswer_Click(object sender, RoutedEventArgs e)
        {
            // The button path submits whatever is in the box, empty text included; only the Enter
            // key path checks for text.
            myGame.g[activeCategory].Questions[activeIndex].Justification = ShortAnswerTextBox.Text;
            FeedbackText.Text = "Submitted Answer:";
            ResponseText.Text = ShortAnswerTextBox.Text;
            ConfirmationText.Text = "The response has been submitted.";

            AnswerActiveQuestionCorrectly();

            // Scroll Task to Bottom.
            TaskScrollViewer.ScrollToBottom();
        }

        // Handle File Submission
        private void SubmitFiles_Click(object sender, RoutedEventArgs e)
        {
            // Replaces this question's submitted files with the newly chosen ones. Only when every
            // copy succeeds does the question count as answered.
            Question tempQuestion = myGame.g[activeCategory].Questions[activeIndex];

            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Multiselect = true;
            // The dialog allows several files and starts at the MyComputer special folder.
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);

            // Show open file dialog box
            bool? result = dialog.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Generate Submission Directory Path
                string submittedPath = directoryStem + "active/submitted/";
                // Earlier submissions for this question are deleted first. Names follow
                // category-question-position, such as 1-4-0.pdf, and are read at fixed character
                // offsets after the folder path. Every file in the folder is expected to follow
                // this form, since Convert.ToInt32 throws on a non-digit.
                string[] existingFiles = Directory.GetFiles(submittedPath);

                foreach (var file in existingFiles)
                {
                    int fileCat;
                    int fileQue;
                    string fileDash;
                    
                    // Single-digit question: offset 0 is the category, offset 2 the question, and
                    // offset 3 must be a dash. For example, 1-4-0.pdf matches category 1, question
                    // 4.
                    if (tempQuestion.QuestionIndex < 10)
                    {
                        fileCat = Convert.ToInt32(file.Substring(submittedPath.Length, 1));
                        fileQue = Convert.ToInt32(file.Substring((submittedPath.Length + 2), 1));
                        fileDash = file.Substring((submittedPath.Length + 3), 1);

                        if (fileCat == tempQuestion.CategoryIndex && fileQue == tempQuestion.QuestionIndex && fileDash == "-") { File.Delete(file); }
                    }
                    else
                    { 
                        // Two-digit question: a dash at offset 3 marks a single-digit question
                        // that cannot match, so fileQue is -1. Otherwise offsets 2 and 3 hold the
                        // question; for example, 1-12-0.pdf gives category 1, question 12.
                        fileDash = file.Substring((submittedPath.Length + 3), 1);
                        fileCat = Convert.ToInt32(file.Substring(submittedPath.Length, 1));
                        
                        if (fileDash != "-")
                        {
                            fileQue = Convert.ToInt32(file.Substring((submittedPath.Length + 2), 2));
                        }
                        else
                        {
                            fileQue = -1;
                        }
                        
                        if (fileCat == tempQuestion.CategoryIndex && fileQue == tempQuestion.QuestionIndex) { File.Delete(file); }
                    }
                }

                // Justification and FileSubmitCount record the new file count before any copying
                // starts.
                tempQuestion.Justification = "" + dialog.FileNames.Length;
                myGame.g[activeCategory].Questions[activeIndex].FileSubmitCount = dialog.FileNames.Length;

                for (int i = 0; i < dialog.FileNames.Length; ++i)
                {
                    string origFile = dialog.FileNames[i];
                    // Copies are named category-question-position plus the original extension. For
                    // example, the third file chosen for question 4 of category 1, with a .docx
                    // extension, becomes 1-4-2.docx.
                    string duplicateFile = directoryStem + "active/submitted/" + tempQuestion.CategoryIndex + "-" + tempQuestion.QuestionIndex + "-" + i + System.IO.Path.GetExtension(origFile);

                    try
                    {
                        // A chosen path that does not exist is created as an empty file, so the
                        // copy below has a source.
                        if (File.Exists(origFile) == false)
                        {
                            using (FileStream fs = File.Create(origFile)) { }
                        }

                        // Any copy with the same name is removed first, because File.Copy without
                        // overwrite throws when the target exists.
                        if (File.Exists(duplicateFile) == true)
                        {
                            // Make sure there is no carry over.
                            File.Delete(duplicateFile);
                        }

                        // Copy Submitted File To Active Directory
                        File.Copy(origFile, duplicateFile);

                    }
                    catch (Exception ex)
                    {
                        // On the first failure the count is cleared, an error names the file, and
                        // the method returns without marking the question answered. Copies made
                        // before the failure stay in the folder.
                        Console.WriteLine("The process failed: {0}", ex.ToString());
                        tempQuestion.Justification = "";
                        MessageBox.Show("The file " + origFile + " could not be submitted.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                

                if (dialog.FileNames.Length == 1) { FeedbackText.Text = "1 file submitted."; }
                else { FeedbackText.Text = dialog.FileNames.Length + " files submitted."; }

                // Reached only after every file copied.
                AnswerActiveQuestionCorrectly();
            }
        }

        // Handle Mail
        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            // Opening the mail counts as answering. The overlay then closes through ReturnToBoard,
            // which redraws the board and may unlock the next category.
            AnswerActiveQuestionCorrectly();
            ReturnToBoard();
        }

        // Handle Proceed Graphic
        private void DisplayProceed()
        {
            // The layer takes clicks while the graphic is shown. The four arrows get increasing
            // second arguments, and the text fades in on its own.
            ProceedGraphicLayer.IsHitTestVisible = true;

            ProceedArrow1.AnimationFadeIn(0.2, 0);
            ProceedArrow2.AnimationFadeIn(0.2, 0.08);
            ProceedArrow3.AnimationFadeIn(0.2, 0.16);
            ProceedArrow4.AnimationFadeIn(0.2, 0.24);
            ProceedText.AnimationFadeIn(0.44);
        }
        private void HideProceed()
        {
            // Turned off on every return to the board. All arrows and the text fade out with the
            // same arguments.
            ProceedGraphicLayer.IsHitTestVisible = false;

            ProceedArrow1.AnimationFadeOut(0.2, 0);
            ProceedArrow2.AnimationFadeOut(0.2, 0);
            ProceedArrow3.AnimationFadeOut(0.2, 0);
            ProceedArrow4.AnimationFadeOut(0.2, 0);
            ProceedText.AnimationFadeOut(0.2, 0);
        }

        // Open Toolbox Window
        private void ToolBox_Click(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle: with no tool window it creates one; otherwise it closes the open
            // one.
            if (toolBoxWindow == null)
            {
                // The main window's maximized state is passed to the tool window's constructor.
                if (Application.Current.MainWindow.WindowState == WindowState.Maximized) { toolBoxWindow = new ToolWindow(true); }
                else { toolBoxWindow = new ToolWindow(false); }

                var window = Window.GetWindow(this);
                // Owned by the page's window, so it stays in front of that window.
                toolBoxWindow.Owner = window;

                toolBoxWindow.softwareListBox.ItemsSource = myGame.softwareList;
                // Positioned from the main window's centre, shifted up and left by fixed amounts.
                toolBoxWindow.Top = Application.Current.MainWindow.Top + (Application.Current.MainWindow.ActualHeight / 2) - 183;
                toolBoxWindow.Left = Application.Current.MainWindow.Left + (Application.Current.MainWindow.ActualWidth / 2) - 89;
                // Clearing the field whenever the window closes, by this toggle or otherwise, lets
                // the next click create a new one.
                toolBoxWindow.Closed += (object pSender, EventArgs args) => toolBoxWindow = null;
                toolBoxWindow.Show();
            }
            else
            {
                toolBoxWindow.Close();
            }
        }
        // Launch some other application from the tool window.
        private void ResourceButton_Click(object sender, RoutedEventArgs e)
        {
            Button tempButton = sender as Button;
            // The button's DataContext is a ResourceItem, and its Link goes to Process.Start. Any
            // failure shows an error box instead of propagating.
            ResourceItem tempItem = (ResourceItem)tempButton.DataContext;

            try
            {
                softwareProcess = Process.Start(tempItem.Link);
            }
            catch
            {
                string messageBoxText = "The file could not be opened";
                string caption = "Error";
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxImage icon = MessageBoxImage.Error;
                MessageBox.Show(messageBoxText, caption, button, icon);
            }
        }

        // Handle Export for Submission
        private void ExportCase_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens on the desktop and suggests a name made of last name, first name,
            // an underscore and the case name with spaces removed.
            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();

            saveFile.Filter = "RALNOVIO Submission Format (*.iparsubmit)|*.iparsubmit";
            saveFile.Title = "Choose a location to save the submission file.";
            saveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveFile.DefaultExt = ".iparsubmit";
            

            saveFile.FileName = gameSettings.LastName + gameSettings.FirstName + "_" + myGame.caseName.Replace(" ",string.Empty);

            if (saveFile.ShowDialog() == true)
            {
                // Record save game before exporting
                ExportLayer.Visibility = Visibility.Hidden;
                ExportLayer.IsHitTestVisible = false;
                // Saves with the closed state before zipping, so the exported folder holds that
                // final save.
                AutoSaveExport(true);

                // Create ZIP WITH NAME.
                if (File.Exists(saveFile.FileName))
                {
                    // ZipFile.CreateFromDirectory throws if the target file already exists, so an
                    // existing file with that name is deleted first.
                    File.Delete(saveFile.FileName);
                }

                try
                {
                    // The whole active folder, submitted files included, becomes the submission
                    // archive.
                    System.IO.Compression.ZipFile.CreateFromDirectory(directoryStem + "/active", saveFile.FileName);

                    // Close Up Case Graphic
                    CaseCloser.Visibility = Visibility.Visible;
                    CaseCloser.AnimationFadeIn(0.4);
                }
                catch
                {
                    string messageBoxText = "There was a problem exporting the submission file. Consider resetting the cache in the options menu.";
                    string caption = "Critical Error";
                    MessageBoxButton button = MessageBoxButton.OK;
                    MessageBoxImage icon = MessageBoxImage.Error;
                    MessageBox.Show(messageBoxText, caption, button, icon);

                    // A failed export shows an error and then shuts the application down.
                    Application.Current.Shutdown();
                }
            }
        }

        // Return to Main Menu Screen
        private void CaseClose_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the game page for a new main menu page.
            MainMenu tempNav = new MainMenu();
            NavigationService.Navigate(tempNav);
        }

        // Handle Save
        private void SaveGame_Click(object sender, RoutedEventArgs e)
        {
            // Saves with the current case status, then shows the save confirmation.
            AutoSaveExport(false);

            SaveConfirmationLayer.IsHitTestVisible = true;
            SaveConfirmationLayer.AnimationFadeIn();
        }
        /// <summary>
        /// Used when closing the save confirmation during an exit. The tool window is closed as
        /// well so it does not outlive the page.
        /// </summary>
        private void ReturnToMainMenu()
        {
            // Return to Main Menu Screen
            MainMenu tempNav = new MainMenu();
            NavigationService.Navigate(tempNav);

            // Close tool window if open.
            if (toolBoxWindow != null) { toolBoxWindow.Close(); }
        }
        private void SaveConfirmationClose_Click(object sender, RoutedEventArgs e)
        {
            // returningToMain decides whether closing the confirmation leaves the page or only
            // hides the dialog.
            if (returningToMain == true)
            {
                ReturnToMainMenu();
            }
            else
            {
                SaveConfirmationLayer.IsHitTestVisible = false;
                SaveConfirmationLayer.AnimationFadeOut();
            }
        }

        // Handle Exit to Main
        private void ExitToMain_Click(object sender, RoutedEventArgs e)
        {
            // The exit flow: this shows the exit question; ExitSave_Click saves and swaps to the
            // save confirmation with a relabelled button; closing that confirmation then navigates
            // away. ExitCancel_Click clears the flag.
            returningToMain = true;
            ExitConfirmationLayer.IsHitTestVisible = true;
            ExitConfirmationLayer.AnimationFadeIn();
        }

        private void ExitSave_Click(object sender, RoutedEventArgs e)
        {
            AutoSaveExport(false);
            
            SaveConfirmationLayer.IsHitTestVisible = true;
            SaveConfirmationLayer.AnimationFadeIn(0, 0);

            ExitConfirmationLayer.IsHitTestVisible = false;
            ExitConfirmationLayer.AnimationFadeOut(0, 0);

            // Relabels the confirmation button because closing it now leaves the page.
            SaveConfirmationButton.Text = "Exit to Main Menu";
        }
        private void ExitCancel_Click(object sender, RoutedEventArgs e)
        {
            returningToMain = false;
            ExitConfirmationLayer.IsHitTestVisible = false;
            ExitConfirmationLayer.AnimationFadeOut();
        }
    

        // Handle Auto Save
        private void AutoSaveExport(bool pExiting)
        {
            // Shows the wait cursor while saving and zipping; the arrow comes back only after both
            // finish.
            Mouse.OverrideCursor = Cursors.Wait;

            // An export saves with GameState.Closed, while a normal save keeps myGame.caseStatus.
            // Both record the active category.
            if(pExiting == true) { myGame.SaveGame(activeCategory, (int)GameState.Closed, gameSettings); }
            else { myGame.SaveGame(activeCategory, myGame.caseStatus, gameSettings); }

            // The old archive is deleted because ZipFile.CreateFromDirectory will not overwrite an
            // existing file.
            if(File.Exists(gameSettings.SourceFile)) { File.Delete(gameSettings.SourceFile); }

            // The archive is built from directoryStem with its last five characters removed and is
            // written to gameSettings.SourceFile.
            ZipFile.CreateFromDirectory(
                directoryStem.Substring(0, directoryStem.Length - 5),
                gameSettings.SourceFile);

            Mouse.OverrideCursor = Cursors.Arrow;
        }
    }
}
