/*
 * Orders GridRGBIndex values by BlueIndex first, then GreenIndex, then RedIndex, so a sort groups
 * entries by blue, then by green within blue. The sign of each result gives the order, and its
 * magnitude (3, 2 or 1) also shows which channel decided it. Equal on all three channels gives 0.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares
{
    public class GridRGBIndexComparer : IComparer<GridRGBIndex>
    {
        /// <summary>
        /// Example: (R1,G5,B2) against (R9,G5,B2): blue and green tie, so red decides and the
        /// result is -1.
        /// </summary>
        public int Compare(GridRGBIndex index1, GridRGBIndex index2)
        {
            return CompareBlueIndex(index1, index2);
        }

        public int CompareRedIndex(GridRGBIndex index1, GridRGBIndex index2)
        {
            if (index1.RedIndex < index2.RedIndex)
            {
                return -1;
            }

            if (index1.RedIndex > index2.RedIndex)
            {
                return 1;
            }

            return 0;
        }
        public int CompareGreenIndex(GridRGBIndex index1, GridRGBIndex index2)
        {
            if (index1.GreenIndex < index2.GreenIndex)
            {
                return -2;
            }

            if (index1.GreenIndex > index2.GreenIndex)
            {
                return 2;
            }

            // Green ties fall through to red only, so calling CompareGreenIndex directly ignores
            // blue.
            return CompareRedIndex(index1, index2);
        }

        public int CompareBlueIndex(GridRGBIndex index1, GridRGBIndex index2)
        {
            if (index1.BlueIndex < index2.BlueIndex)
            {
                return -3;
            }

            if (index1.BlueIndex > index2.BlueIndex)
            {
                return 3;
            }

            return CompareGreenIndex(index1, index2);
        }
    }
}
