/*
 * Applies camera-reported updates to the per-camera entries of an information table keyed by MAC
 * address. Each reducer checks that the address is present, edits a nested part of that camera's
 * entry (image detail, white balance color matrix, OSD menu, custom picture, assign button or a
 * single flag) and stores the result of that part's Changed call back on the entry. A missing
 * address leaves everything as it was. Every reducer returns a new InformationState that holds the
 * same table object, so entries are edited in place while the state object itself is new.
 * Capability flags in this file are only ever set to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MultiCameraController.Actions;
using static MultiCameraController.Models.States.ImageDetail;

namespace MultiCameraController.Models.Reducers;

public partial class InformationReducer
{
    /// <summary>
    /// The action's MAC address selects the camera entry. Value is always overwritten, but Min and
    /// Max change only when the action carries them. Example: with a stored range of -99..99, an
    /// action with Value 10, Min null and Max 50 leaves Value 10, Min -99 and Max 50.
    /// </summary>
    private States.InformationState ReduceBlackMasterBlackBlueAction(States.InformationState current,
        BlackMasterBlackBlueUpdatedAction action)
    {
        // An unknown address skips the edit, so the returned state holds exactly the same entries
        // as before.
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            imageDetails.BlackMasterBlackBlue.Value = action.Value;
            imageDetails.BlackMasterBlackBlue.Min = action.Min ?? imageDetails.BlackMasterBlackBlue.Min;
            imageDetails.BlackMasterBlackBlue.Max = action.Max ?? imageDetails.BlackMasterBlackBlue.Max;
            // The edited entity is passed to Changed and the result is assigned back, so the
            // ImageDetail property itself is replaced and not only its contents.
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        // The new state wraps the same dictionary instance, so the in-place edits above are
        // visible through both the old state and the new one.
        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Uses the same pattern as the other image-detail reducers, applied to the black gamma level
    /// field. A null Min or Max in the action keeps the stored bound.
    /// </summary>
    private States.InformationState ReduceBlackGammaLebelAction(States.InformationState current,
        BlackGammaLebelUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            imageDetails.BlackGammaLebel.Value = action.Value;
            imageDetails.BlackGammaLebel.Min = action.Min ?? imageDetails.BlackGammaLebel.Min;
            imageDetails.BlackGammaLebel.Max = action.Max ?? imageDetails.BlackGammaLebel.Max;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Updates the black gamma range value and keeps either stored bound when the action omits it.
    /// </summary>
    private States.InformationState ReduceBlackGammaRangeAction(States.InformationState current,
        BlackGammaRangeUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            imageDetails.BlackGammaRange.Value = action.Value;
            imageDetails.BlackGammaRange.Min = action.Min ?? imageDetails.BlackGammaRange.Min;
            imageDetails.BlackGammaRange.Max = action.Max ?? imageDetails.BlackGammaRange.Max;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Updates the black gamma point value. Its bounds are replaced only by non-null values from
    /// the action.
    /// </summary>
    private States.InformationState ReduceBlackGammaPointAction(States.InformationState current,
        BlackGammaPointUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            imageDetails.BlackGammaPoint.Value = action.Value;
            imageDetails.BlackGammaPoint.Min = action.Min ?? imageDetails.BlackGammaPoint.Min;
            imageDetails.BlackGammaPoint.Max = action.Max ?? imageDetails.BlackGammaPoint.Max;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Updates the knee slope value, with the same null-means-keep rule for Min and Max.
    /// </summary>
    private States.InformationState ReduceKneeSlopeAction(States.InformationState current,
        KneeSlopeUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            imageDetails.KneeSlope.Value = action.Value;
            imageDetails.KneeSlope.Min = action.Min ?? imageDetails.KneeSlope.Min;
            imageDetails.KneeSlope.Max = action.Max ?? imageDetails.KneeSlope.Max;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Updates the knee point value and any bounds the action supplies.
    /// </summary>
    private States.InformationState ReduceKneePointAction(States.InformationState current,
        KneePointUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            imageDetails.KneePoint.Value = action.Value;
            imageDetails.KneePoint.Min = action.Min ?? imageDetails.KneePoint.Min;
            imageDetails.KneePoint.Max = action.Max ?? imageDetails.KneePoint.Max;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Updates the knee saturation value and any bounds the action supplies, then replaces
    /// ImageDetail.
    /// </summary>
    private States.InformationState ReduceKneeSaturationAction(States.InformationState current,
        KneeSaturationUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            imageDetails.KneeSaturation.Value = action.Value;
            imageDetails.KneeSaturation.Min = action.Min ?? imageDetails.KneeSaturation.Min;
            imageDetails.KneeSaturation.Max = action.Max ?? imageDetails.KneeSaturation.Max;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// The white balance gain reducers edit WBColorMatrix instead of ImageDetail but follow the
    /// same value, Min and Max rules.
    /// </summary>
    private States.InformationState ReduceWhiteBalanceRGainAction(States.InformationState current,
        WhiteBalanceRGainUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var wbColorMatrix = entity.WBColorMatrix.Entity;
            
            wbColorMatrix.WhiteBalanceRGain.Value = action.Value;
            wbColorMatrix.WhiteBalanceRGain.Min = action.Min ?? wbColorMatrix.WhiteBalanceRGain.Min;
            wbColorMatrix.WhiteBalanceRGain.Max = action.Max ?? wbColorMatrix.WhiteBalanceRGain.Max;
            // The replaced wrapper here is WBColorMatrix, so subscribers to ImageDetail are not
            // affected by gain updates.
            entity.WBColorMatrix = entity.WBColorMatrix.Changed(wbColorMatrix);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Follows the same value, Min and Max rules for the G gain.
    /// </summary>
    private States.InformationState ReduceWhiteBalanceGGainAction(States.InformationState current,
        WhiteBalanceGGainUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var wbColorMatrix = entity.WBColorMatrix.Entity;

            // Receiving any G gain value marks G gain as usable. The R and B reducers set no
            // matching flag.
            wbColorMatrix.CanUseGGain = true;
            wbColorMatrix.WhiteBalanceGGain.Value = action.Value;
            wbColorMatrix.WhiteBalanceGGain.Min = action.Min ?? wbColorMatrix.WhiteBalanceGGain.Min;
            wbColorMatrix.WhiteBalanceGGain.Max = action.Max ?? wbColorMatrix.WhiteBalanceGGain.Max;
            entity.WBColorMatrix = entity.WBColorMatrix.Changed(wbColorMatrix);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Follows the same rules for the B gain, with no capability flag involved.
    /// </summary>
    private States.InformationState ReduceWhiteBalanceBGainAction(States.InformationState current,
        WhiteBalanceBGainUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var wbColorMatrix = entity.WBColorMatrix.Entity;

            wbColorMatrix.WhiteBalanceBGain.Value = action.Value;
            wbColorMatrix.WhiteBalanceBGain.Min = action.Min ?? wbColorMatrix.WhiteBalanceBGain.Min;
            wbColorMatrix.WhiteBalanceBGain.Max = action.Max ?? wbColorMatrix.WhiteBalanceBGain.Max;
            entity.WBColorMatrix = entity.WBColorMatrix.Changed(wbColorMatrix);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// The action may carry only the current knee-active value, only the list, or both. Each null
    /// part keeps what is stored.
    /// </summary>
    private States.InformationState ReduceKneeActiveAction(States.InformationState current,
        KneeActiveUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;
            
            // Example: if KneeActive is null and KneeActiveList has values, only the list changes
            // and the current selection is kept.
            imageDetails.CurrentKneeActive = action.KneeActive ?? imageDetails.CurrentKneeActive;
            imageDetails.KneeActiveList = action.KneeActiveList ?? imageDetails.KneeActiveList;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Works like the knee-active reducer, and also marks automatic knee as usable.
    /// </summary>
    private States.InformationState ReduceKneeAutomaticAction(States.InformationState current,
        KneeAutomaticUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var entity = current.CameraInformationTable[action.MacAddress];
            var imageDetails = entity.ImageDetail.Entity;

            imageDetails.CurrentKneeAutomatic = action.KneeAutomatic ?? imageDetails.CurrentKneeAutomatic;
            imageDetails.KneeAutomaticList = action.KneeAutomaticList ?? imageDetails.KneeAutomaticList;
            // This flag is set even when both the value and the list in the action are null, so a
            // bare update still enables the feature.
            imageDetails.CanUseKneeAutomatic = true;
            entity.ImageDetail = entity.ImageDetail.Changed(imageDetails);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// Only the MAC address in the action is read. Receiving the action is enough to mark click
    /// centering as usable.
    /// </summary>
    private States.InformationState ReduceClickCenteringUseStatus(States.InformationState current,
        ClickCenteringUseStatusUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CanUseClickCentering = information.CanUseClickCentering.Changed(true);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }

    /// <summary>
    /// As with click centering, receiving this action marks the OSD menu as usable for that camera.
    /// </summary>
    private States.InformationState ReduceCanUseOSDMenu(States.InformationState current,
        CanUseOSDMenuUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CanUseOSDMenu = information.CanUseOSDMenu.Changed(true);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    /// <summary>
    /// One reducer handles three OSD action types and picks its branch by the action's runtime
    /// type. An action matching none of the cases leaves the entry untouched, and Changed is not
    /// called.
    /// </summary>
    private States.InformationState ReduceOSDMenu(States.InformationState current,
        IOSDMenuUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            var menuDetail = information.OSDMenu.Entity;
            switch (action)
            {
                case OSDMenuUpdatedAction t:
                    // A null type or list in the action keeps the stored menu type or type list.
                    menuDetail.CurrentOSDMenuType = t.Type ?? menuDetail.CurrentOSDMenuType;
                    menuDetail.OSDMenuTypeList = t.List ?? menuDetail.OSDMenuTypeList;
                    information.OSDMenu = information.OSDMenu.Changed(menuDetail);
                    break;
                case OnScreenDestinationsUpdatedAction t:
                    // Entries are merged key by key into CurrentOSDList. Keys the action does not
                    // mention keep their values. Example: stored {1:A, 2:B} with action {2:C}
                    // gives {1:A, 2:C}.
                    t.OnScreenDestinations.ToList()
                        .ForEach(o => menuDetail.CurrentOSDList[o.Key] = o.Value);
                    information.OSDMenu = information.OSDMenu.Changed(menuDetail);
                    break;
                case OutputOnScreenListUpdatedAction t:
                    // Uses the same key-by-key merge as the destinations branch, applied to
                    // OutputOnScreenList.
                    t.OutputOnScreenList.ToList()
                        .ForEach(o => menuDetail.OutputOnScreenList[o.Key] = o.Value);
                    information.OSDMenu = information.OSDMenu.Changed(menuDetail);
                    break;
            }
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    
    
    /// <summary>
    /// Receiving this status marks one-shot AF as usable. Nothing in this file sets it back to
    /// false.
    /// </summary>
    private States.InformationState ReduceCanUseOneShotAFStatus(States.InformationState current,
        OneShotAfUseStatusUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CanUseOneShotAF = information.CanUseOneShotAF.Changed(true);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    /// <summary>
    /// Marks preset speed shot as usable for the addressed camera.
    /// </summary>
    private States.InformationState ReduceCanUsePresetSpeedShotStatus(States.InformationState current,
        PresetSpeedShotUseStatusUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CanUsePresetSpeedShot = information.CanUsePresetSpeedShot.Changed(true);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    /// <summary>
    /// Marks preset time shot as usable for the addressed camera.
    /// </summary>
    private States.InformationState ReduceCanUsePresetTimeShotStatus(States.InformationState current,
        PresetTimeShotUseStatusUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CanUsePresetTimeShot = information.CanUsePresetTimeShot.Changed(true);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    /// <summary>
    /// Marks clear scan shift as usable for the addressed camera.
    /// </summary>
    private States.InformationState ReduceCanUseClearScanShiftStatus(States.InformationState current,
        ClearScanShiftUseStatusUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CanUseClearScanShift = information.CanUseClearScanShift.Changed(true);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    /// <summary>
    /// Marks white balance CC as usable for the addressed camera.
    /// </summary>
    private States.InformationState ReduceCanUseWhiteBalanceCCStatus(States.InformationState current,
        WhiteBalanceCCUseStatusUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CanUseWhiteBalanceCC = information.CanUseWhiteBalanceCC.Changed(true);
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    
    /// <summary>
    /// Handles two custom picture actions. One merges rows into the list by Number, and the other
    /// sets the current selection and the usability flag.
    /// </summary>
    private States.InformationState ReduceCustomPicture(States.InformationState current,
        ICustomPictureInformationUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            var customPicture = information.CustomPicture.Entity;
            switch (action)
            {
                case CustomPictureListUpdatedAction t:
                    // 入力されたリストを走査し、現在の値との整合性を確認
                    foreach (var item in t.CustomPictureList)
                    {
                        //  現在のデータモデルに、Numberで指定されるレコードが無ければ、新規追加
                        if (customPicture.CustomPictureList.Any(t => t.Number == item.Number))
                        {
                            // Any has already confirmed that a match exists. Single still throws
                            // if the stored list holds more than one row with this Number.
                            var customPictureRow = customPicture
                                .CustomPictureList.Single(t => t.Number == item.Number);
                            
                            // Each field is copied only when the incoming item flags it as
                            // changed. Example: a stored Name of X with an incoming Name of Y and
                            // IsNameChanged false stays X.
                            customPictureRow.Name = item.IsNameChanged ? item.Name : customPictureRow.Name;
                            customPictureRow.Protect = item.IsProtectChanged ? item.Protect : customPictureRow.Protect;
                            customPictureRow.CanUseProtect = item.IsCanUseProtectChanged ? item.CanUseProtect : customPictureRow.CanUseProtect;
                        }
                        else
                        {
                            // A new row takes every field from the item whatever its change flags
                            // say. Rows absent from the action are never removed.
                            customPicture.CustomPictureList.Add(new States.CustomPictureRow
                            {
                                Number = item.Number,
                                Name = item.Name,
                                Protect = item.Protect,
                                CanUseProtect = item.CanUseProtect
                            });
                        }
                    }

                    break;
                case CustomPictureUpdatedAction t:
                    // The selection is overwritten directly, and custom picture is marked usable
                    // at the same time.
                    customPicture.CurrentCustomPictureValue = t.CurrentCustomPictureValue;
                    information.CanUseCustomPicture = information.CanUseCustomPicture.Changed(true);
                    break;
            }
            // This line sits after the switch, so Changed runs for any action type passed here
            // once the address is found, even one that matched no case.
            information.CustomPicture = information.CustomPicture.Changed(customPicture); 
        }

        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    
    /// <summary>
    /// The reported gamma is stored as given, with no null fallback.
    /// </summary>
    private States.InformationState ReduceGamma(States.InformationState current,
        GammaUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CurrentGamma = information.CurrentGamma.Changed(action.Gamma);
        }
        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    /// <summary>
    /// The reported color space is stored as given, replacing the previous value.
    /// </summary>
    private States.InformationState ReduceColorSpace(States.InformationState current,
        ColorSpaceUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.CurrentColorSpace = information.CurrentColorSpace.Changed(action.ColorSpace);
        }
        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    /// <summary>
    /// Stores the look-file usage flag from the action, whichever value it has.
    /// </summary>
    private States.InformationState ReduceIsUsingLookFile(States.InformationState current,
        IsUsingLookFileUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.IsUsingLookFile = information.IsUsingLookFile.Changed(action.IsUsingLookFile);
        }
        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    
    /// <summary>
    /// Marks the assign button as usable. Min and Max are assigned straight from the action, with
    /// no fallback to the stored values.
    /// </summary>
    private States.InformationState ReduceAssignButton(States.InformationState current,
        AssignButtonUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            var assignButton = information.AssignButton.Entity;
            
            assignButton.CanUseAssignButton = true;
            assignButton.Min = action.Min;
            assignButton.Max = action.Max;
            information.AssignButton = information.AssignButton.Changed(assignButton);
        }
        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    
    /// <summary>
    /// Merges names per button number into the assign button's Name dictionary.
    /// </summary>
    private States.InformationState ReduceAssignButtonName(States.InformationState current,
        AssignButtonNameUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            var assignButton = information.AssignButton.Entity;
            
            // The dictionary is created the first time a name arrives. Example: a null Name with
            // action {3:"Zoom"} becomes {3:"Zoom"}, while an empty action leaves Name null.
            action.Name.ToList()
                .ForEach(kv =>
                {
                    (assignButton.Name ??= new Dictionary<int, string>())[kv.Key] = kv.Value;
                });
            information.AssignButton = information.AssignButton.Changed(assignButton);
        }
        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
    
    /// <summary>
    /// The whole output destination list is replaced by the action's list, not merged.
    /// </summary>
    private States.InformationState ReduceOutputDestinationList(States.InformationState current,
        OutputDestinationUpdatedAction action)
    {
        if (current.CameraInformationTable.ContainsKey(action.MacAddress))
        {
            var information = current.CameraInformationTable[action.MacAddress];
            information.OutputDestinationList = information.OutputDestinationList.Changed(action.OutputList);
        }
        return new States.InformationState
        {
            CameraInformationTable = current.CameraInformationTable
        };
    }
}
