// A data structure representing a question category

namespace ZaltaLix
{
    public class Graph
    {
        // properties
        private Question[] questions;
        private int completionCounter;
        private bool completed = false;

        // accessors and mutators
        public Question[] Questions
        {
            get { return questions; }
            set { questions = value; }
        }
        public int CompletionCounter
        {
            get { return completionCounter; }
            set { completionCounter = value; }
        }
        public bool Completed
        {
            get { return completed; }
            set
            {
                completed = value;
            }
        }

        // graph constructor
        public Graph(int numQuestions)
        {

            questions = new Question[numQuestions];
            completionCounter = 0;
            completed = false;
        }

        /// <summary>
        /// Recomputes completion from scratch. The counter is the number of questions in the
        /// correct state, and Completed is set only when every question is correct and there is at
        /// least one. For example, 2 of 3 correct gives counter 2 and Completed false, and an empty
        /// category never counts as completed.
        /// </summary>
        public void UpdateCompletionRecords()
        {
            completionCounter = 0;
            completed = false;
            foreach (Question q in questions)
            {
                if (q.questionState == Question.state.correct)
                {
                    completionCounter++;
                }
            }
            if (completionCounter == questions.Length && completionCounter != 0)
            {
                Completed = true;
            }
        }
    }
}
