/*
 * Holds a camera's MacAddress string, its Order and a DoesControl flag; MacAddress defaults to
 * empty.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// グループに属するカメラ
    /// </summary>
    public class GroupCamera
    {
        public string MacAddress { get; set; } = string.Empty;

        public int Order { get; set; }

        public bool DoesControl { get; set; }
    }
}
