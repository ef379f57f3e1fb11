/*
 * Declares the messages of the color-matching workflow: Request and Clicked types carry inputs,
 * and Fetched types carry computed data back. Each class holds plain properties and no logic, so
 * handlers tell them apart only by runtime type. Several pairs have identical shapes and differ
 * only in name, such as the reference and target variants. The nullable context is on, so a
 * property marked with ? may legally be null and a handler reading it has to check first.
 */
#nullable enable

using System.Collections.Generic;
using System.Windows.Media.Imaging;
using MultiCameraController.Models.States;
using MultiCameraController.Views;
using Redux;

namespace MultiCameraController.Actions
{
    // State更新
    public class RequestCaptureImageAction : IAction { }
    public class ColorMatchingCameraSelectedAction : IAction
    {
        /// <summary>
        /// HostNames may be null as well as empty, so a handler has to cover both cases before
        /// iterating.
        /// </summary>
        public string[]? HostNames { get; set; }
    }

    public class AddColorMatchingCameraAction : IAction
    {
        public string? HostName { get; set; }
        public BitmapImage? Image { get; set; }
    }

    /// <summary>
    /// Carries no data, so the type alone is the whole message.
    /// </summary>
    public class DeleteAllColorMatchingCameraAction : IAction { }

    public class ImageFilesSelectedAction : IAction
    {
        /// <summary>
        /// Both the list and each of its elements may be null, so a handler must check the list and
        /// then every image separately.
        /// </summary>
        public List<BitmapImage?>? ImageList { get; set; }
    }
    public class LogDirectoryFetchedAction : IAction
    {
        public string? LogDirectory { get; set; }
    }

    public class DispImageModeFetchedAction : IAction
    {
        public DispImageMode Mode { get; set; }
    }

    public class RequestAveragePixelValueAction : IAction
    {
        public bool IsSelectedReference { get; set; }
        public ColorMatchingImage Image { get; set; }
        /// <summary>
        /// May be null, while Image beside it is declared non-nullable.
        /// </summary>
        public RectangleControl[]? RectangleControls { get; set; }
    }

    /// <summary>
    /// Like the other empty Request types in this file, it has no members; dispatching an instance
    /// is the entire signal.
    /// </summary>
    public class RequestPredictWhereCornerAction : IAction { }

    public class CornerPositionDataFetchedAction : IAction
    {
        public CornerPositionData FourCorners { get; set; }
    }

    public class RequestCalculateChartElementsAction : IAction { }

    public class RequestCalculateRectangleWidthAction : IAction { }

    /// <summary>
    /// Same shape as CalculatedTargetRectangleWidthFetchedAction below; only the type tells a
    /// handler which of the two widths this is.
    /// </summary>
    public class CalculatedReferenceRectangleWidthFetchedAction : IAction
    {
        public int RectangleWidth { get; set; }
    }

    public class CalculatedTargetRectangleWidthFetchedAction : IAction
    {
        public int RectangleWidth { get; set; }
    }

    public class RequestDrawingRectangleAction : IAction { }

    public class LutGenClickedAction : IAction
    {
        /// <summary>
        /// All LUT generation settings travel in this one message, so a handler reads the
        /// algorithm, the LUT size, the counts and the weight together.
        /// </summary>
        public AlgorithmMode AlgorithmMode { get; set; }
        public int GenerateLUTSize { get; set; }
        public int NowRectanglesCount { get; set; }
        public int NowImportantColorsCount { get; set; }
        public double Weight { get; set; }
    }

    public class ChangeBrightnessAction : IAction
    {
        public ColorMatchingImage Image { get; set; }
        public int Value { get; set; }
    }

    public class ColorMatchingDataFetchedAction : IAction
    {
        public ColorMatchingData ColorMatchingData { get; set; }
    }

    public class WaveMonitorDataFetchedAction : IAction
    {
        public InformationData WaveMonitorData { get; set; }
    }

    public class VecScopeDataFetchedAction : IAction
    {
        public InformationData VecScopeData { get; set; }
    }

    public class VecScopeDataEditedFetchedAction : IAction
    {
        public InformationData VecScopeDataEdited { get; set; }
    }

    public class DispImageDataFetchedAction : IAction
    {
        public DispImageData DispImageData { get; set; }
    }

    /// <summary>
    /// Each of the four lists is nullable on its own, so one message may fill some lists and leave
    /// others null. RGBColorSpace is qualified with Models.Middlewares here.
    /// </summary>
    public class RGBListFetchedAction : IAction
    {
        public List<Models.Middlewares.RGBColorSpace>? Reference { get; set; }
        public List<Models.Middlewares.RGBColorSpace>? BeforeTarget { get; set; }
        public List<Models.Middlewares.RGBColorSpace>? AfterTarget { get; set; }
        public List<Models.Middlewares.RGBColorSpace>? EditedTarget { get; set; }
    }

    public class DeltaEDataFetchedAction : IAction
    {
        public DeltaEInfo Before { get; set; }
        public DeltaEInfo After { get; set; }
        public DeltaEInfo Edited { get; set; }
    }

    public class ErrorRectanglesDataFetchedAction : IAction
    {
        public ErrorRectanglesData ErrorRectanglesData { get; set; }
    }

    public class RectanglesCountFetchedAction : IAction
    {
        public RectanglesCount RectanglesCount { get; set; }
    }

    public class ConfirmedYesNoAction : IAction
    {
        public bool YesNo { get; set; }
    }

    public class LUTSimulateWindowCreatedAction : IAction
    {
        /// <summary>
        /// The LUT grid, the rectangle layout, the simulated target RGB, the scale and the target
        /// image state arrive together in one message.
        /// </summary>
        public GridRGBData[] LutGridData { get; set; }
        public bool LutFileExists { get; set; }
        public RectangleControl[] RectanglesInfo { get; set; }
        public RGBElement SimulateTargetRGB { get; set; }
        public double Scale { get; set; }
        public TargetImageState TargetImageState { get; set; }
    }

    public class WaveMonitorUpdateAction : IAction
    {
        public GridRGBData[] LutGridData { get; set; }
        public RGBElement SimulateTargetRGB { get; set; }
        public WaveMonitorMode WaveMonitorMode { get; set; }
    }

    public class VecScopeUpdateAction : IAction
    {
        public GridRGBData[] LutGridData { get; set; }
        public RGBElement SimulateTargetRGB { get; set; }
        public RectangleControl[] RectanglesInfo { get; set; }
        public VecScopeMode VecScopeMode { get; set; }
        public VecScopeScale VecScopeScale { get; set; }
        public ColorMatchingImage OriginalImage { get; set; }
        public ColorMatchingImage OriginalTargetImage { get; set; }
        /// <summary>
        /// Uses the integer System.Drawing.Point rather than WPF's double-based
        /// System.Windows.Point, so the click coordinates are whole numbers.
        /// </summary>
        public System.Drawing.Point ReferenceClickPoint { get; set; }
        public System.Drawing.Point TargetClickPoint { get; set; }
        public bool IsPointChecked { get; set; }
    }

    /// <summary>
    /// Differs from VecScopeUpdateAction above: it carries a single PickUpPoint instead of separate
    /// reference and target points, plus the selected mode index and scale value.
    /// </summary>
    public class VecScopeUpdateClickAction : IAction
    {
        public GridRGBData[] LutGridData { get; set; }
        public RGBElement SimulateTargetRGB { get; set; }
        public RectangleControl[] RectanglesInfo { get; set; }
        public VecScopeMode VecScopeMode { get; set; }
        public int SelectVecScopeModeIndex { get; set; }
        public VecScopeScale SelectVecScopeScaleValue { get; set; }
        public ColorMatchingImage OriginalImage { get; set; }
        public ColorMatchingImage OriginalTargetImage { get; set; }
        public System.Drawing.Point PickUpPoint { get; set; }
        public bool IsPointChecked { get; set; }
    }

    public class ColorCheckerSizeFetchedAction : IAction
    {
        /// <summary>
        /// Both checker dimensions arrive in one message, so a handler never sees one of them
        /// updated without the other.
        /// </summary>
        public int ColorCheckerH { get; set; }
        public int ColorCheckerV { get; set; }
    }

    /// <summary>
    /// Same single int shape as TargetRectangleWidthFetchedAction and the Calculated width actions;
    /// only the type distinguishes them.
    /// </summary>
    public class ReferenceRectangleWidthFetchedAction : IAction
    {
        public int RectangleWidth { get; set; }
    }

    public class AddSelectedRectangleAction : IAction
    {
        public int Width { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public int Number { get; set; }
    }

    public class DeleteSelectedRectangleAction : IAction { }

    public class TargetRectangleWidthFetchedAction : IAction
    {
        public int RectangleWidth { get; set; }
    }

    public class IsEnabledColorCheckerFetchedAction : IAction
    {
        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// Identical in shape to TargetRectangleDataFetchedAction below; the type alone says which side
    /// the rectangles belong to.
    /// </summary>
    public class SourceRectangleDataFetchedAction : IAction
    {
        public RectanglesData RectanglesData { get; set; }
    }

    public class TargetRectangleDataFetchedAction : IAction
    {
        public RectanglesData RectanglesData { get; set; }
    }

    /// <summary>
    /// PickUpColorReferenceAction below has exactly the same members, so a handler must match on
    /// the exact type to know which one it received.
    /// </summary>
    public class PickUpColorAction : IAction
    {
        public ColorMatchingImage OriginalImage { get; set; }
        public ColorMatchingImage SimulatedImage { get; set; }
        public System.Drawing.Point PickUpPoint { get; set; }
        public double Scale { get; set; }
    }

    public class PickUpColorReferenceAction : IAction
    {
        public ColorMatchingImage OriginalImage { get; set; }
        public ColorMatchingImage SimulatedImage { get; set; }
        public System.Drawing.Point PickUpPoint { get; set; }
        public double Scale { get; set; }
    }

    public class GridFetchedAction : IAction
    {
        public GridRGBIndex RGBIndex { get; set; }
        public GridRGBData RGBData { get; set; }
    }

    public class ApplyingGridClickedAction : IAction
    {
        public GridRGBData GridValue { get; set; }
        public int AroundParamLevel { get; set; }
    }

    public class LUTFileDataFetchedAction : IAction
    {
        /// <summary>
        /// Comment is an array of strings delivered with both the original and the edited grids, so
        /// a handler gets all three in a single dispatch.
        /// </summary>
        public string[] Comment { get; set; }
        public GridRGBData[] OriginalGridData { get; set; }
        public GridRGBData[] EditedGridData { get; set; }
    }

    public class MeasureColorButtonCheckedAction : IAction
    {
        public bool IsLUTSimulatedChecked { get; set; }
        public bool IsLUTEditedChecked { get; set; }
    }

    /// <summary>
    /// Base of the four measure requests below. A type check against this class also matches every
    /// subclass, so a handler that tests for the specific subclasses must test them before this
    /// base type.
    /// </summary>
    public class RequestMeasureColorAction : IAction
    {
        /// <summary>
        /// Image may be null, while Point is a struct that stays at (0, 0) when it is not set.
        /// </summary>
        public ColorMatchingImage? Image { get; set; }
        public System.Drawing.Point Point { get; set; }
    }

    /// <summary>
    /// Adds no members; the subclass type alone tells the four measure requests apart.
    /// </summary>
    public class RequestLUTSimulatedReferenceMeasureColorAction : RequestMeasureColorAction { }

    public class RequestLUTSimulatedTargetMeasureColorAction : RequestMeasureColorAction { }

    public class RequestLUTEditedReferenceMeasureColorAction : RequestMeasureColorAction { }

    public class RequestLUTEditedTargetMeasureColorAction : RequestMeasureColorAction { }

    public class MeasureColorFetchedAction : IAction
    {
        public MeasureColor LUTSimulated { get; set; }
        public MeasureColor LUTEdited { get; set; }
    }
    public class MeasureColorDeltaEFetchedAction : IAction
    {
        public MeasureColorDeltaE ColorMatching { get; set; }
        public MeasureColorDeltaE LUTSimulated { get; set; }
        public MeasureColorDeltaE LUTEdited { get; set; }
    }

    /// <summary>
    /// PixelPickedReferenceAction below has the same two members; only the type separates them.
    /// </summary>
    public class PixelPickedAction : IAction
    {
        public GridRGBData BeforeColorValue { get; set; }
        public GridRGBData AfterColorValue { get; set; }
    }

    public class PixelPickedReferenceAction : IAction
    {
        public GridRGBData BeforeColorValue { get; set; }
        public GridRGBData AfterColorValue { get; set; }
    }

    public class CalcEditedColorAction : IAction
    {
        /// <summary>
        /// Both images may be null, while Point and Scale are value types that default to zero when
        /// left unset.
        /// </summary>
        public ColorMatchingImage? BeforeImage { get; set; }
        public ColorMatchingImage? AfterImage { get; set; }
        public System.Drawing.Point Point { get; set; }
        public double Scale { get; set; }
    }

    public class EditedColorFetchedAction : IAction
    {
        public GridRGBData Before { get; set; }
        public GridRGBData After { get; set; }
    }

    public class ShowEditedLUTVariationAction : IAction
    {
        public ColorMatchingImage TargetImage { get; set; }
        public int AroundParamLevel { get; set; }
    }

    public class EditedLUTVariationImageFetchedAction : IAction
    {
        /// <summary>
        /// VariationImage is a nullable ImageSource, so a handler must cope with a message that
        /// carries no image.
        /// </summary>
        public System.Windows.Media.ImageSource? VariationImage { get; set; }
    }

    public class CreateLabColorCircleAction : IAction
    {
        public double Luminance { get; set; }
    }

    public class LabColorCircleFetchedAction : IAction
    {
        /// <summary>
        /// LabColorCircle may be null, so a handler must check it before showing the circle.
        /// </summary>
        public BitmapSource? LabColorCircle { get; set; }
    }

    public class LUTFileNameReadAction : IAction
    {
        public string? LUTFileName { get; set; }
    }

    public class ImportantColorsFetchedAction : IAction
    {
        public List<int> ImportantColorIndex { get; set; }
        /// <summary>
        /// CarriedOverNum is int?, so null stays distinct from 0 and a handler can tell a missing
        /// count from a count of zero.
        /// </summary>
        public int? CarriedOverNum { get; set; }
    }
}
