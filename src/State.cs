/// <summary>
/// Values are implicit, from bothEnter = 0. Reordering changes them.
/// </summary>
public enum State
{
    bothEnter,
    firstClicked,
    firstExit,
    firstEnter,
    secondCliced,
    secondExit,
    secondEnter
}
