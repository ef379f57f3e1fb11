/*
 * Holds two integer counts, a previous one and an overall one.
 */
namespace MultiCameraController.Models.States;

public class RectanglesCount
{
    public int PrevCount { get; set; }
    public int AllCount { get; set; }
}
