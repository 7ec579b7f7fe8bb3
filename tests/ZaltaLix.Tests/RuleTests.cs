/*
 * Checks two rules on Graph and Question with no files involved: when a category counts as
 * completed, and how a question's pixel position converts to and from its percent of the board.
 */
using Xunit;

namespace ZaltaLix.Tests
{
    public class RuleTests
    {
        [Fact]
        public void CategoryIsCompletedOnlyWhenItHasQuestionsAndAllAreCorrect()
        {
            // A category with no questions is never completed, even though none of its questions
            // is wrong.
            Graph empty = new Graph(0);
            empty.UpdateCompletionRecords();
            Assert.False(empty.Completed);

            Graph category = new Graph(2);
            category.Questions[0] = new Question(0, 0) { questionState = Question.state.correct };
            // One correct question out of two gives a counter of 1, because
            // waitingForJustification is not counted.
            category.Questions[1] = new Question(1, 0) { questionState = Question.state.waitingForJustification };
            category.UpdateCompletionRecords();
            Assert.False(category.Completed);
            Assert.Equal(1, category.CompletionCounter);

            category.Questions[1].questionState = Question.state.correct;
            category.UpdateCompletionRecords();
            Assert.True(category.Completed);
            Assert.Equal(2, category.CompletionCounter);
        }

        [Fact]
        public void DraggedPositionIsKeptAsAPercentOfTheBoard()
        {
            Question evidence = new Question(0, 0) { PositionPercentX = 25, PositionPercentY = 40 };
            // 25% of 800 is 200, and 40% of 600 is 240.
            evidence.CalculateRelativePosition(800, 600);
            Assert.Equal(200, evidence.PositionX, 3);
            Assert.Equal(240, evidence.PositionY, 3);

            evidence.PositionX = 400;
            evidence.PositionY = 150;
            // 400 of 800 is 50%, and 150 of 600 is 25%.
            evidence.CalculatePositionPercent(800, 600);
            Assert.Equal(50, evidence.PositionPercentX, 3);
            Assert.Equal(25, evidence.PositionPercentY, 3);

            // The stored percents rescale to a new board size: 50% of 1000 is 500, and 25% of 500
            // is 125.
            evidence.CalculateRelativePosition(1000, 500);
            Assert.Equal(500, evidence.PositionX, 3);
            Assert.Equal(125, evidence.PositionY, 3);
        }
    }
}
