/*
 * Holds pan and tilt destination values as strings, set by the constructor and still changeable
 * afterward through public setters.
 */
namespace MultiCameraController.Models.Middlewares
{
    public class DestinationPixel
    {


        public DestinationPixel(string panDistnation, string tiltDistnation)
        {
            PanDistnation = panDistnation;
            TiltDistnation = tiltDistnation;   
        }

        public string PanDistnation { get; set; }

        public string TiltDistnation { get; set; }


    }
}
