/*
 * Gives InformationReducer a private constructor, so only code inside the class can create
 * instances.
 */
using Redux;
using System.Reactive.Linq;

namespace MultiCameraController.Models.Reducers
{
    public partial class InformationReducer
    {
        private InformationReducer() { }
    }
}
