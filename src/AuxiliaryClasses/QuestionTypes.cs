namespace ZaltaLix.AuxiliaryClasses
{
    // Values of the case file's questionType attribute, each matching the panel numbered for it in GameUI.
    public enum QuestionTypes
    {
        MultipleChoiceExplain = 1,
        MultipleChoice = 2,
        ShortAnswer = 3,
        FileSubmit = 4,
        EmailClient = 5,
        BrowserClient = 6,
    }
}
