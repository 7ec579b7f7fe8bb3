namespace ZaltaLix.classes
{
    // Values of the save file's caseStatus attribute.
    public enum GameState
    {
        Closed = 2,
    }
}
