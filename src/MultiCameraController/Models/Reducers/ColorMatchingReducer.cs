/*
 * Turns each dispatched action into a new color matching screen state. Reduce builds a fresh
 * ColorMatchingState on every call by passing each property's previous value and the action to its
 * own small reducer. A reducer whose action type matches returns Changed with the new value, and
 * every other reducer returns Unchanged for its slice. Several reducers merge instead of replace:
 * a null field in the action keeps the value from the previous Entity, so one action can update
 * part of a composite value. ReduceCameraList is the only reducer that receives the whole state,
 * and the AddCamera and DeleteAllCamera helpers below it edit the camera list.
 */
using Redux;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Views;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// Holds only static methods and no fields, so the result depends only on the state and action
    /// passed in. The one exception is ReduceLogDirectory, which also touches the file system.
    /// </summary>
    public class ColorMatchingReducer
    {
        /// <summary>
        /// カラーマッチング画面の状態を変更します。
        /// このReducerの対象は<see cref="ColorMatchingState"/>プロパティが関連する<see cref="IAction"/>型です。
        /// </summary>
        /// <param name="state">変更対象状態</param>
        /// <param name="action">状態を変更するアクション</param>
        /// <returns>新しい状態</returns>
        public static ColorMatchingState Reduce(ColorMatchingState state, IAction action)
        {
            // Every property is rebuilt on every action, so a new property added to
            // ColorMatchingState must also be assigned here, or it will fall back to its default
            // value after the first dispatch.
            return new ColorMatchingState
            {
                CameraList = ReduceCameraList(state, action),
                LogDirectory = ReduceLogDirectory(state.LogDirectory, action),
                DispMode = ReduceDispMode(state.DispMode, action),
                ColorMatchingData = ReduceColorMatchingData(state.ColorMatchingData, action),
                WaveMonitorData = ReduceWaveMonitorData(state.WaveMonitorData, action),
                VecScopeData = ReduceVecScopeData(state.VecScopeData, action),
                VecScopeDataEdited = ReduceVecScopeDataEdited(state.VecScopeDataEdited, action),
                DispImageData = ReduceDispImageData(state.DispImageData, action),
                CornerPositionData = ReduceCornerPositionData(state.CornerPositionData, action),
                Message = ReduceMessage(state.Message, action),
                RGBList = ReduceRGBList(state.RGBList, action),
                DeltaEData = ReduceDeltaEInfo(state.DeltaEData, action),
                RectanglesCount = ReduceRectanglesCount(state.RectanglesCount, action),
                ErrorRectanglesData = ReduceErrorRectanglesData(state.ErrorRectanglesData, action),
                ColorCheckerSize = ReduceColorChecker(state.ColorCheckerSize, action),
                ReferenceRectangleWidth = ReferenceReduceRectangleWidth(state.ReferenceRectangleWidth, action),
                TargetRectangleWidth = TargetReduceRectangleWidth(state.TargetRectangleWidth, action),
                CalculatedReferenceRectangleWidth = ReduceCalculatedReferenceRectangleWidth(state.CalculatedReferenceRectangleWidth, action),
                CalculatedTargetRectangleWidth = ReduceCalculatedTargetRectangleWidth(state.CalculatedTargetRectangleWidth, action),
                SourceRectanglesData = SourceReduceRectanglesData(state.SourceRectanglesData, action),
                TargetRectanglesData = TargetReduceRectanglesData(state.TargetRectanglesData, action),
                GridInfo = ReduceGridInfo(state.GridInfo, action),
                ReadLUTFileData = ReduceLUTFileData(state.ReadLUTFileData, action),
                IsCheckedMeasureColorButton = ReduceCheckedMeasureColorButton(state.IsCheckedMeasureColorButton, action),
                MeasureColorData = ReduceMeasureColorData(state.MeasureColorData, action),
                MeasureColorDeltaEData = ReduceMeasureColorDeltaEData(state.MeasureColorDeltaEData, action),
                EditedColor = ReduceEditedColor(state.EditedColor, action),
                EditedLUTVariationData = ReduceEditedLUTVariationData(state.EditedLUTVariationData, action),
                LabColorCircle = ReduceLabColorCircle(state.LabColorCircle, action),
                ImportantColorData = ReduceImportantColorID(state.ImportantColorData, action),
                DispSSL = ReduceSSLWarn(state.DispSSL, action),
                IsRectOutOfImage = ReduceIsRectOutOfImage(state.IsRectOutOfImage, action),
                SelectedPointExists = ReduceSelectedPointExists(state.SelectedPointExists, action),
                IsAutoChartTakingExecuted = ReduceIsAutoChartTakingExecuted(state.IsAutoChartTakingExecuted, action)
            };
        }

        /// <summary>
        /// Unlike the other reducers, this one takes the whole state and reads CameraList from it
        /// itself.
        /// </summary>
        internal static DetectChanged<List<ColorMatchingCamera>> ReduceCameraList(ColorMatchingState currentState, IAction action)
        {
            DetectChanged<List<ColorMatchingCamera>> state = currentState.CameraList;

            // Adding reports Increased and clearing reports Decreased, so listeners can tell the
            // kind of change apart from ValueChanged. The list passed to the helpers is
            // state.Entity, so they work on the current list object.
            return action switch
            {
                AddColorMatchingCameraAction add => state.Changed(AddCamera(state.Entity, add.HostName, add.Image), ChangeType.Increased),
                DeleteAllColorMatchingCameraAction => state.Changed(DeleteAllCamera(state.Entity), ChangeType.Decreased),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// Records the log directory path and creates the directory on disk if it does not exist
        /// yet.
        /// </summary>
        internal static DetectChanged<string> ReduceLogDirectory(DetectChanged<string> state, IAction action)
        {
            if (action is LogDirectoryFetchedAction fetched)
            {
                // The directory is created before the path is stored, so code that reads
                // LogDirectory can write into it straight away. Directory.CreateDirectory throws
                // on an invalid or inaccessible path, and in that case the reducer does not
                // return.
                if (!Directory.Exists(fetched.LogDirectory))
                {
                    Directory.CreateDirectory(fetched.LogDirectory);
                }

                return state.Changed(fetched.LogDirectory, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces the display mode with the one carried by the action. No merging is done.
        /// </summary>
        internal static DetectChanged<DispImageMode> ReduceDispMode(DetectChanged<DispImageMode> state, IAction action)
        {
            if (action is DispImageModeFetchedAction fetched)
            {
                return state.Changed(fetched.Mode, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces the whole color matching data with the fetched value, including null.
        /// </summary>
        internal static DetectChanged<ColorMatchingData> ReduceColorMatchingData(DetectChanged<ColorMatchingData> state, IAction action)
        {
            if (action is ColorMatchingDataFetchedAction fetched)
            {
                return state.Changed(fetched.ColorMatchingData, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces the waveform monitor data. The three InformationData slices each listen to
        /// their own action type, so updating one never touches the other two.
        /// </summary>
        internal static DetectChanged<InformationData> ReduceWaveMonitorData(DetectChanged<InformationData> state, IAction action)
        {
            if (action is WaveMonitorDataFetchedAction fetched)
            {
                return state.Changed(fetched.WaveMonitorData, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces the vector scope data for the unedited image. The edited variant is handled
        /// separately below.
        /// </summary>
        internal static DetectChanged<InformationData> ReduceVecScopeData(DetectChanged<InformationData> state, IAction action)
        {
            if (action is VecScopeDataFetchedAction fetched)
            {
                return state.Changed(fetched.VecScopeData, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces the vector scope data for the edited result. Its action type is separate from
        /// VecScopeDataFetchedAction.
        /// </summary>
        internal static DetectChanged<InformationData> ReduceVecScopeDataEdited(DetectChanged<InformationData> state, IAction action)
        {
            if (action is VecScopeDataEditedFetchedAction fetched)
            {
                return state.Changed(fetched.VecScopeDataEdited, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces the displayed image data with the fetched value.
        /// </summary>
        internal static DetectChanged<DispImageData> ReduceDispImageData(DetectChanged<DispImageData> state, IAction action)
        {
            if (action is DispImageDataFetchedAction fetched)
            {
                return state.Changed(fetched.DispImageData, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Stores the action's FourCorners value as the corner position data.
        /// </summary>
        internal static DetectChanged<CornerPositionData> ReduceCornerPositionData(DetectChanged<CornerPositionData> state, IAction action)
        {
            if (action is CornerPositionDataFetchedAction fetched)
            {
                return state.Changed(fetched.FourCorners, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Merges the four RGB lists field by field, so the action only needs to carry the lists it
        /// recomputed.
        /// </summary>
        internal static DetectChanged<RGBList> ReduceRGBList(DetectChanged<RGBList> state, IAction action)
        {
            if (action is RGBListFetchedAction fetched)
            {
                var reference = fetched.Reference;
                var before = fetched.BeforeTarget;
                var after = fetched.AfterTarget;
                var edited = fetched.EditedTarget;

                // Each null field falls back to the matching field of the previous Entity. For
                // example, an action with only AfterTarget set keeps the old Reference,
                // BeforeTarget and EditedTarget and swaps in the new AfterTarget. This fallback
                // requires state.Entity to be non-null whenever any field is null.
                if (reference == null)
                {
                    reference = state.Entity.Reference;
                }
                if (before == null)
                {
                    before = state.Entity.BeforeTarget;
                }
                if (after == null)
                {
                    after = state.Entity.AfterTarget;
                }
                if (edited == null)
                {
                    edited = state.Entity.EditedTarget;
                }

                // A new RGBList is built even when every field came from the old Entity, and the
                // result is still reported as ValueChanged.
                return state.Changed(new RGBList
                {
                    Reference = reference,
                    BeforeTarget = before,
                    AfterTarget = after,
                    EditedTarget = edited,
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Merges the before, after and edited Delta E values in the same way as ReduceRGBList. A
        /// null field keeps the previous value.
        /// </summary>
        internal static DetectChanged<DeltaEData> ReduceDeltaEInfo(DetectChanged<DeltaEData> state, IAction action)
        {
            if (action is DeltaEDataFetchedAction fetched)
            {
                var before = fetched.Before;
                var after = fetched.After;
                var edited = fetched.Edited;

                // If the action carries only Edited, the old Before and After values from
                // state.Entity are kept.
                if (before == null)
                {
                    before = state.Entity.Before;
                }
                if (after == null)
                {
                    after = state.Entity.After;
                }
                if (edited == null)
                {
                    edited = state.Entity.Edited;
                }

                return state.Changed(new DeltaEData
                {
                    Before = before,
                    After = after,
                    Edited = edited,
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces the rectangle count with the fetched value.
        /// </summary>
        internal static DetectChanged<RectanglesCount> ReduceRectanglesCount(DetectChanged<RectanglesCount> state, IAction action)
        {
            if (action is RectanglesCountFetchedAction fetched)
            {
                return state.Changed(fetched.RectanglesCount, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Both failure and confirmation results write to the same Message slice. The latest of
        /// either kind overwrites the earlier one.
        /// </summary>
        internal static DetectChanged<Message> ReduceMessage(DetectChanged<Message> state, IAction action)
        {
            return action switch
            {
                OnFailureAction failure => state.Changed(failure.Message, ChangeType.ValueChanged),
                OnConfirmedResultAction confirmed => state.Changed(confirmed.Message, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// Merges source and target error rectangle info. The action's ErrorRectanglesData must
        /// itself be non-null, because its properties are read without a check.
        /// </summary>
        internal static DetectChanged<ErrorRectanglesData> ReduceErrorRectanglesData(DetectChanged<ErrorRectanglesData> state, IAction action)
        {
            if (action is ErrorRectanglesDataFetchedAction fetched)
            {
                var referenceError = fetched.ErrorRectanglesData.SourceErrorRectanglesInfo;
                var targetError = fetched.ErrorRectanglesData.TargetErrorRectanglesInfo;

                // A null side keeps the previous info, so reference and target errors can be
                // reported by separate actions.
                if (referenceError == null)
                {
                    referenceError = state.Entity.SourceErrorRectanglesInfo;
                }
                if (targetError == null)
                {
                    targetError = state.Entity.TargetErrorRectanglesInfo;
                }

                return state.Changed(new ErrorRectanglesData
                {
                    SourceErrorRectanglesInfo = referenceError,
                    TargetErrorRectanglesInfo = targetError
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Builds a System.Drawing.Size from the horizontal and vertical counts, with Width taken
        /// from ColorCheckerH and Height from ColorCheckerV. For example, H = 6 and V = 4 gives
        /// Size(6, 4).
        /// </summary>
        internal static DetectChanged<Size> ReduceColorChecker(DetectChanged<Size> state, IAction action)
        {
            if (action is ColorCheckerSizeFetchedAction fetched)
            {
                return state.Changed(new Size(fetched.ColorCheckerH, fetched.ColorCheckerV), ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Stores the reference rectangle width from its own action type. The target, calculated
        /// reference and calculated target widths below each listen to a different action, so each
        /// of the four widths changes only through its own action.
        /// </summary>
        internal static DetectChanged<int> ReferenceReduceRectangleWidth(DetectChanged<int> state, IAction action)
        {
            if (action is ReferenceRectangleWidthFetchedAction fetched)
            {
                return state.Changed(fetched.RectangleWidth, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Stores the target rectangle width. This reducer ignores
        /// ReferenceRectangleWidthFetchedAction.
        /// </summary>
        internal static DetectChanged<int> TargetReduceRectangleWidth(DetectChanged<int> state, IAction action)
        {
            if (action is TargetRectangleWidthFetchedAction fetched)
            {
                return state.Changed(fetched.RectangleWidth, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Stores the calculated reference width, which is kept apart from the width in
        /// ReferenceRectangleWidth.
        /// </summary>
        internal static DetectChanged<int> ReduceCalculatedReferenceRectangleWidth(DetectChanged<int> state, IAction action)
        {
            if (action is CalculatedReferenceRectangleWidthFetchedAction fetched)
            {
                return state.Changed(fetched.RectangleWidth, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Stores the calculated target width. It follows the same pattern as the calculated
        /// reference width.
        /// </summary>
        internal static DetectChanged<int> ReduceCalculatedTargetRectangleWidth(DetectChanged<int> state, IAction action)
        {
            if (action is CalculatedTargetRectangleWidthFetchedAction fetched)
            {
                return state.Changed(fetched.RectangleWidth, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Rebuilds the source rectangles as new RectangleControl objects instead of storing the
        /// controls carried by the action.
        /// </summary>
        internal static DetectChanged<RectanglesData> SourceReduceRectanglesData(DetectChanged<RectanglesData> state, IAction action)
        {
            if (action is SourceRectangleDataFetchedAction fetched)
            {
                // A null Rectangles array is stored as null inside a new RectanglesData and skips
                // the rebuild loop. An empty array goes through the loop and produces an empty
                // array.
                if (fetched.RectanglesData.Rectangles is null)
                {
                    return state.Changed(new RectanglesData { Rectangles = fetched.RectanglesData.Rectangles }, ChangeType.ValueChanged);
                }

                var rectangles = new List<RectangleControl>();

                foreach (var item in fetched.RectanglesData.Rectangles)
                {
                    // Each copy is created from the item's row and column, then its geometry comes
                    // from the center point, width, height and selected point number. The order of
                    // the input is kept.
                    var rectangle = new RectangleControl(item.Row, item.Column);
                    rectangle.CreateRectangle(item.CenterPoint, item.RectangleWidth, item.RectangleHeight, item.SelectedPointNumber);
                    // SelectedPointNumber is assigned again after CreateRectangle, so the stored
                    // control carries the item's value even if CreateRectangle does not keep it.
                    rectangle.SelectedPointNumber = item.SelectedPointNumber;
                    rectangles.Add(rectangle);
                }

                return state.Changed(new RectanglesData
                {
                    Rectangles = rectangles.ToArray()
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Does the same work as SourceReduceRectanglesData, but for the target image and its own
        /// action type. A change to the rebuild steps usually has to be made in both methods.
        /// </summary>
        internal static DetectChanged<RectanglesData> TargetReduceRectanglesData(DetectChanged<RectanglesData> state, IAction action)
        {
            if (action is TargetRectangleDataFetchedAction fetched)
            {
                // A null Rectangles array is passed through as null without building any controls.
                if (fetched.RectanglesData.Rectangles is null)
                {
                    return state.Changed(new RectanglesData { Rectangles = fetched.RectanglesData.Rectangles }, ChangeType.ValueChanged);
                }

                var rectangles = new List<RectangleControl>();

                foreach (var item in fetched.RectanglesData.Rectangles)
                {
                    // Builds a fresh control for each item in input order, from its row, column,
                    // center, size and selected point number.
                    var rectangle = new RectangleControl(item.Row, item.Column);
                    rectangle.CreateRectangle(item.CenterPoint, item.RectangleWidth, item.RectangleHeight, item.SelectedPointNumber);
                    rectangle.SelectedPointNumber = item.SelectedPointNumber;
                    rectangles.Add(rectangle);
                }

                return state.Changed(new RectanglesData
                {
                    Rectangles = rectangles.ToArray()
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Replaces both the RGB index and the RGB data of the nearest grid info together. A null
        /// in the action is stored as null, not merged.
        /// </summary>
        internal static DetectChanged<NearestGridInfo> ReduceGridInfo(DetectChanged<NearestGridInfo> state, IAction action)
        {
            if (action is GridFetchedAction fetched)
            {
                return state.Changed(new NearestGridInfo
                {
                    RGBIndex = fetched.RGBIndex,
                    RGBData = fetched.RGBData
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Only Comment is merged. OriginalGridData and EditedGridData are always taken from the
        /// action, even when they are null.
        /// </summary>
        internal static DetectChanged<LUTFileData> ReduceLUTFileData(DetectChanged<LUTFileData> state, IAction action)
        {
            if (action is LUTFileDataFetchedAction fetched)
            {
                var comment = fetched.Comment;

                // A null comment keeps the previous one, so grid updates do not erase a comment
                // that was read earlier.
                if(comment == null)
                {
                    comment = state.Entity.Comment;
                }

                return state.Changed(new LUTFileData
                {
                    Comment = comment,
                    OriginalGridData = fetched.OriginalGridData,
                    EditedGridData = fetched.EditedGridData,
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Takes both toggle flags from the action. Each comparison only assigns when the values
        /// differ, so the final values always equal the action's flags.
        /// </summary>
        internal static DetectChanged<CheckedMeasureColorButton> ReduceCheckedMeasureColorButton(DetectChanged<CheckedMeasureColorButton> state, IAction action)
        {
            if (action is MeasureColorButtonCheckedAction fetched)
            {
                var LUTSimulatedChecked = state.Entity.IsLUTSimulatedChecked;
                var LUTEditedChecked = state.Entity.IsLUTEditedChecked;

                if (LUTSimulatedChecked != fetched.IsLUTSimulatedChecked)
                {
                    LUTSimulatedChecked = fetched.IsLUTSimulatedChecked;
                }
                if (LUTEditedChecked != fetched.IsLUTEditedChecked)
                {
                    LUTEditedChecked = fetched.IsLUTEditedChecked;
                }

                // A new CheckedMeasureColorButton is built and reported as ValueChanged even when
                // both flags are unchanged.
                return state.Changed(new CheckedMeasureColorButton
                {
                    IsLUTSimulatedChecked = LUTSimulatedChecked,
                    IsLUTEditedChecked = LUTEditedChecked
                }, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }

        /// <summary>
        /// Merges the simulated and edited measured colors. A null side is replaced by a new
        /// MeasureColor copied from the previous state.
        /// </summary>
        internal static DetectChanged<MeasureColorData> ReduceMeasureColorData(DetectChanged<MeasureColorData> state, IAction action)
        {
            if (action is MeasureColorFetchedAction fetched)
            {
                var LUTSimulated = fetched.LUTSimulated;
                var LUTEdited = fetched.LUTEdited;

                // When LUTSimulated is null, state.Entity.LUTSimulated must be non-null, because
                // its members are read directly. The ?? null does not change the copied values.
                if (LUTSimulated == null)
                {
                    var measureColor = new MeasureColor
                    {
                        ReferenceMeasureColor = state.Entity.LUTSimulated.ReferenceMeasureColor ?? null,
                        TargetMeasureColor = state.Entity.LUTSimulated.TargetMeasureColor ?? null,
                    };

                    LUTSimulated = measureColor;
                }

                // Same fallback for the edited side. A new MeasureColor is created, so the stored
                // object is not the one held by the previous state.
                if (LUTEdited == null)
                {
                    var measureColor = new MeasureColor
                    {
                        ReferenceMeasureColor = state.Entity.LUTEdited.ReferenceMeasureColor ?? null,   // nullの場合は前回の状態を引き継ぐ
                        TargetMeasureColor = state.Entity.LUTEdited.TargetMeasureColor ?? null,         // nullの場合は前回の状態を引き継ぐ
                    };

                    LUTEdited = measureColor;
                }

                return state.Changed(new MeasureColorData()
                {
                    LUTSimulated = LUTSimulated,
                    LUTEdited = LUTEdited
                }, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }

        /// <summary>
        /// Merges the Delta E results for the simulated and edited sides. A side with nothing to
        /// keep gets a placeholder value.
        /// </summary>
        internal static DetectChanged<MeasureColorDeltaEData> ReduceMeasureColorDeltaEData(DetectChanged<MeasureColorDeltaEData> state, IAction action)
        {
            if (action is MeasureColorDeltaEFetchedAction fetched)
            {
                var LUTSimulated = fetched.LUTSimulated;
                var LUTEdited = fetched.LUTEdited;

                // The placeholder shows "---" with fully transparent black chart colors, from
                // FromArgb(0, 0, 0, 0). If both sides fall back to it, they share this one
                // instance.
                var measureColorDeltaE = new MeasureColorDeltaE
                {
                    DeltaE = "---",
                    ReferenceChart = System.Windows.Media.Color.FromArgb(0, 0, 0, 0),
                    TargetChart = System.Windows.Media.Color.FromArgb(0, 0, 0, 0)
                };

                // A null incoming side keeps the previous entry only if that entry's DeltaE is
                // set. For example, a first action with only LUTEdited leaves LUTSimulated as the
                // "---" placeholder, provided the previous LUTSimulated is non-null. If it is
                // null, reading its DeltaE throws.
                if (LUTSimulated == null)
                {
                    LUTSimulated = state.Entity.LUTSimulated.DeltaE != null ? state.Entity.LUTSimulated : measureColorDeltaE;
                }

                if (LUTEdited == null)
                {
                    LUTEdited = state.Entity.LUTEdited.DeltaE != null ? state.Entity.LUTEdited : measureColorDeltaE;
                }

                return state.Changed(new MeasureColorDeltaEData()
                {
                    LUTSimulated = LUTSimulated,
                    LUTEdited = LUTEdited
                }, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }

        /// <summary>
        /// Merges the before and after edited colors. A null side keeps the previous Entity's
        /// value.
        /// </summary>
        internal static DetectChanged<EditedColorData> ReduceEditedColor(DetectChanged<EditedColorData> state, IAction action)
        {
            if (action is EditedColorFetchedAction fetched)
            {
                var before = fetched.Before;
                var after = fetched.After;
                if (before == null) { before = state.Entity.Before; }
                if (after == null) { after = state.Entity.After; }
                return state.Changed(new EditedColorData
                {
                    Before = before,
                    After = after,
                }, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }

        /// <summary>
        /// Stores the variation image. A null image in the action keeps the previous one.
        /// </summary>
        internal static DetectChanged<EditedLUTVariationData> ReduceEditedLUTVariationData(DetectChanged<EditedLUTVariationData> state, IAction action)
        {
            if (action is EditedLUTVariationImageFetchedAction fetched)
            {
                // fetched is non-null here because of the pattern match, so the ?? only falls back
                // when VariationImage itself is null.
                var variationImage = fetched?.VariationImage ?? state.Entity.VariationImage;

                return state.Changed(new EditedLUTVariationData
                {
                    VariationImage = variationImage
                }, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }
        /// <summary>
        /// Replaces the Lab color circle bitmap, including with null.
        /// </summary>
        internal static DetectChanged<BitmapSource> ReduceLabColorCircle(DetectChanged<BitmapSource> state, IAction action)
        {
            if (action is LabColorCircleFetchedAction fetched)
            {
                return state.Changed(fetched.LabColorCircle, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }

        /// <summary>
        /// Stores the action's Settings as the SSL warning display state.
        /// </summary>
        internal static DetectChanged<DispSSLWarning> ReduceSSLWarn(DetectChanged<DispSSLWarning> state, IAction action)
        {
            if (action is DispSSLWarningFetchedAction fetched)
            {
                return state.Changed(fetched.Settings, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }

        /// <summary>
        /// Takes the reference and target out-of-image values from the action. Each comparison
        /// assigns only when the values differ, so both end up equal to the fetched values.
        /// </summary>
        internal static DetectChanged<RectangleOutOfImage> ReduceIsRectOutOfImage(DetectChanged<RectangleOutOfImage> state, IAction action)
        {
            if (action is IsRectangleOutsideImageFetchedAction fetched)
            {
                var reference = state.Entity.Reference;
                var target = state.Entity.Target;
                if (reference != fetched.IsRectangleOutsideImage.Reference) { reference = fetched.IsRectangleOutsideImage.Reference; }
                if (target != fetched.IsRectangleOutsideImage.Target) { target = fetched.IsRectangleOutsideImage.Target; }
                return state.Changed(new RectangleOutOfImage { Reference = reference, Target = target }, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }

        /// <summary>
        /// Stores whether a selected point exists, as carried by the action.
        /// </summary>
        internal static DetectChanged<bool> ReduceSelectedPointExists(DetectChanged<bool> state, IAction action)
        {
            if (action is SelectedPointExistsFetchedAction fetched)
            {
                return state.Changed(fetched.SelectedPointExists, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }

        /// <summary>
        /// Stores whether automatic chart taking has run, as carried by the action.
        /// </summary>
        internal static DetectChanged<bool> ReduceIsAutoChartTakingExecuted(DetectChanged<bool> state, IAction action)
        {
            if (action is IsAutoChartTakingExecutedFetchedAction fetched)
            {
                return state.Changed(fetched.IsAutoChartTakingExecuted, ChangeType.ValueChanged);
            }
            return state.Unchanged();
        }
        #region ReduceCameraListの補助メソッド
        /// <summary>
        /// Adds a camera, or replaces a camera that has the same host name. Host names are compared
        /// with ==, which is an ordinal and case-sensitive string comparison.
        /// </summary>
        private static List<ColorMatchingCamera> AddCamera(List<ColorMatchingCamera> current, string host, BitmapImage image)
        {
            var target = new ColorMatchingCamera
            {
                HostName = host,
                Image = image,
            };

            // An existing host gets a new list in which each entry with that host is replaced by
            // the new camera, so duplicates in the old list are all replaced. For example, [A, B]
            // plus a new B gives a new list [A, B'].
            if (current.Any(c => c.HostName == host))
            {
                return current.Select(c => c.HostName == host ? target : c).ToList();
            }

            // A new host is appended to the list passed in, and that same list object is returned.
            // For example, [A, B] plus C becomes [A, B, C] in place.
            current.Add(target);
            return current;
        }

        /// <summary>
        /// Empties the list passed in and returns that same list instance rather than a new one.
        /// </summary>
        private static List<ColorMatchingCamera> DeleteAllCamera(List<ColorMatchingCamera> current)
        {
            current.Clear();
            return current;
        }

        /// <summary>
        /// Replaces the important color index. CarriedOverNum is a nullable count that is only
        /// updated when the action supplies one.
        /// </summary>
        private static DetectChanged<ImportantColorData> ReduceImportantColorID(DetectChanged<ImportantColorData> state, IAction action)
        {
            if (action is ImportantColorsFetchedAction fetched)
            {
                // A value in CarriedOverNum replaces the stored count. When it is null, the
                // previous CarriedOverColorNum is kept, and state.Entity must then be non-null.
                if (fetched.CarriedOverNum is not null)
                {
                    return state.Changed(new ImportantColorData
                    {
                        ColorIndex = fetched.ImportantColorIndex,
                        CarriedOverColorNum = fetched.CarriedOverNum.Value,
                    }, ChangeType.ValueChanged);
                }
                return state.Changed(new ImportantColorData
                {
                    ColorIndex = fetched.ImportantColorIndex,
                    CarriedOverColorNum = state.Entity.CarriedOverColorNum,
                }, ChangeType.ValueChanged);
            }

            return state.Unchanged();
        }
        #endregion
    }
}
