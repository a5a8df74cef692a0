/// <summary>
/// Base class for labyrinth control.
/// </summary>
public abstract class LabyrinthControl
{
    internal const float VectorDelta = 6;
    internal const int MaxSlideLength = 10000;
}
