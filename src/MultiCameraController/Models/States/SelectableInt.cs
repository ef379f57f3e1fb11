/*
 * Holds an integer that may only be set to one of its Choices.
 */
namespace MultiCameraController.Models.States
{
    public class SelectableInt
    {
        private int _value;

        public IEnumerable<int>? Choices { get; set; }

        public int Value
        {
            get => _value;
            // Choices must be set before assigning. A value not in Choices throws
            // ArgumentException and leaves the previous value in place.
            set
            {
                if (!Choices.Any(c => c == value))
                {
                    throw new ArgumentException($"value is not in the choices. : {value}");
                }

                _value = value;
            }
        }
    }
}
