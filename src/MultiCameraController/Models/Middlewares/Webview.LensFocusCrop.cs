/*
 * Reads camera settings out of a flat dictionary of string keys and values, one setting per method
 * or method pair, as overrides for the camera protocol. Most Contain and Contains methods only
 * report whether a key or key pattern is present. The matching Extract methods parse the value
 * with Int32.Parse, so a missing key or non-numeric text throws unless the presence check passed
 * first. Try methods do both steps at once: on a miss they set the out value to a fixed fallback
 * and return false. Numbered groups, such as custom pictures and crops, take their number from the
 * first run of digits in each key and merge all keys with that number into one record.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ImTools;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares
{
	public partial class Webview : CameraProtocol
	{
		#region MinimumTiltSpeed

		/// <summary>
		/// Any scans every entry instead of doing a key lookup. The result matches ContainsKey
		/// because dictionary keys are unique.
		/// </summary>
		public override bool ContainTiltSpeedMinKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MinimumTiltSpeedKey);
		}

		public override int ExtractTiltSpeedMin(Dictionary<string, string> infoValues)
		{
			// Keys are unique, so SingleOrDefault finds at most one pair. When the key is absent,
			// the default pair has a null Value and Int32.Parse throws, so ContainTiltSpeedMinKey
			// must have returned true first. Text that is not an integer also throws.
			return Int32.Parse(infoValues.SingleOrDefault(i => i.Key == MinimumTiltSpeedKey).Value);
		}

		#endregion



		#region MaximumZoomSpeed

		public override bool ContainZoomSpeedMaxKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MaximumZoomSpeedKey);
		}

		public override int ExtractZoomSpeedMax(Dictionary<string, string> infoValues)
		{
			// Same rule as the tilt minimum: the key must exist and hold integer text, or parsing
			// throws.
			return Int32.Parse(infoValues.SingleOrDefault(i => i.Key == MaximumZoomSpeedKey).Value);
		}

		#endregion



		#region MinimumZoomSpeed

		public override bool ContainZoomSpeedMinKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MinimumZoomSpeedKey);
		}

		public override int ExtractZoomSpeedMin(Dictionary<string, string> infoValues)
		{
			// Throws on a missing key or non-integer text, like the other Extract methods.
			return Int32.Parse(infoValues.SingleOrDefault(i => i.Key == MinimumZoomSpeedKey).Value);
		}

		#endregion



		#region MaximumFocusSpeed

		public override bool ContainFocusSpeedMaxKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MaximumFocusSpeedKey);
		}

		public override int ExtractFocusSpeedMax(Dictionary<string, string> infoValues)
		{
			return Int32.Parse(infoValues.SingleOrDefault(i => i.Key == MaximumFocusSpeedKey).Value);
		}

		#endregion



		#region MinimumFocusSpeed

		public override bool ContainFocusSpeedMinKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == MinimumFocusSpeedKey);
		}

		public override int ExtractFocusSpeedMin(Dictionary<string, string> infoValues)
		{
			return Int32.Parse(infoValues.SingleOrDefault(i => i.Key == MinimumFocusSpeedKey).Value);
		}

		#endregion



		#region OneShot

		/// <summary>
		/// Unlike the other Contain checks, the key being present is not enough: its
		/// comma-separated value must hold a token that is exactly one_shot. The match is
		/// case-sensitive and tokens are not trimmed, so "a,one_shot" gives true while "a,
		/// one_shot" gives false. A missing list key gives false.
		/// </summary>
		public override bool ContainOneShotKey(Dictionary<string, string> infoValues)
		{
			var isOneShot = false;

			if(infoValues.Any(i => i.Key == FocusActionListKey))
            {
				infoValues.SingleOrDefault(i => i.Key == FocusActionListKey).Value.Split(',').ForEach(m =>
				{
					if (m == "one_shot")
						isOneShot = true;
				});
			}

			return isOneShot;
		}

        #endregion


        #region CC

        public override bool ContainWhiteBlanceCC(Dictionary<string, string> infoValues)
        {
			if(infoValues.Any(i => i.Key == KelvinCCValueKey))
            {
				return true;
            }
			return false;
        }

        #endregion



        #region CustomPictureList and CustomPicture

        /// <summary>
        /// Returns true on the first key accepted by IsCustomPictureRelatedKey. An empty dictionary
        /// gives false.
        /// </summary>
        public override bool ContainsCustomPictureListKey(Dictionary<string, string> infoValues)
		{
			foreach (var entry in infoValues)
			{
				if (IsCustomPictureRelatedKey(entry.Key))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Builds one record per custom picture number, in the order each number is first met while
		/// enumerating the dictionary.
		/// </summary>
		public override List<CustomPictureRowActionInfo> ExtractCustomPictureListFromInfo(Dictionary<string, string> infoValues)
		{
			var list = new List<CustomPictureRowActionInfo>();

			foreach(var entry in infoValues)
			{
				if (IsCustomPictureRelatedKey(entry.Key))
                {
					// The number is the first run of digits in the key, so the picture number must
					// be the first digits the key contains. A related key with no digits at all
					// makes Int32.Parse throw.
					var customPictureNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);

					CustomPictureRowActionInfo info;

					// Keys sharing a number merge into one record. A name key and a protect key
					// that both carry 3 leave a single record with Number 3 holding both values.
					if (list.Any(x => x.Number == customPictureNumber))
						info = list.Single(x => x.Number == customPictureNumber);
					else 
                    { 
						info = new CustomPictureRowActionInfo { Number = customPictureNumber };
						list.Add(info);
					}

					// The name pattern is tested before the protect pattern, so a key matching
					// both only sets the name. A related key matching neither still leaves a
					// record holding just its Number.
					if (Regex.IsMatch(entry.Key, CustomPictureNameKey))
					{
						info.IsNameChanged = true;
						info.Name = entry.Value;
					}
					else if (Regex.IsMatch(entry.Key, CustomPictureProtectKey))
					{
						// A protect value also marks protection as usable, raising both changed
						// flags so the record reports both fields as updated.
						info.IsProtectChanged = true;
						info.Protect = ConvertStringToCustomPictureProtectMode(entry.Value);
						info.IsCanUseProtectChanged = true;
						info.CanUseProtect = true;
					}
				}
			}

			return list;
		}

		public override bool ContainsCustomPictureKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == CustomPictureKey);
		}

		public override int ExtractCustomPictureValue(Dictionary<string, string> infoValues)
		{
			// Throws on a missing key or non-integer text, so ContainsCustomPictureKey must have
			// returned true first.
			return Int32.Parse(infoValues.SingleOrDefault(i => i.Key == CustomPictureKey).Value);
		}

		#endregion



		#region Gamma

		/// <summary>
		/// The value is split on underscores. The text before the first underscore gives the gamma
		/// and the text after it gives the color space. A value with no underscore yields a null
		/// color space, and text after a second underscore is ignored.
		/// </summary>
		public override bool TryExtractGamma(IReadOnlyDictionary<string, string> infoValues, out Gamma gamma, out ColorSpace? colorSpace)
		{
			if (infoValues.TryGetValue(GammaKey, out var value))
			{
				var splits = value.Split("_");

				gamma = ConvertStringToGamma(splits[0]);

                if (splits.Length > 1)
                    colorSpace = ConvertStringToColorSpace(splits[1]);
				else
					colorSpace = null;

				return true;
			}
			else
			{
				// These are the fallbacks for a missing key; only the false return tells them
				// apart from values that were read.
				gamma = Gamma.None;
				colorSpace = null;

				return false;
			}
		}

		#endregion



		#region ColorSpace

		public override bool TryExtractColorSpace(IReadOnlyDictionary<string, string> infoValues, out ColorSpace colorSpace)
		{
			// Unlike the gamma value, this one is converted whole, without splitting.
			if (infoValues.TryGetValue(ColorSpaceKty, out var value))
			{
				colorSpace = ConvertStringToColorSpace(value);

				return true;
			}
			else
			{
				colorSpace = ColorSpace.None;

				return false;
			}
		}

		#endregion



		#region IsUsingLookFile

		public override bool TryExtractIsUsingLookFile(IReadOnlyDictionary<string, string> infoValues, out bool isUsingLookFile)
		{
			if (infoValues.TryGetValue(IsUsingLookFileKey, out var value))
			{
				// The comparison is exact and case-sensitive: only "on" gives true. "ON" or any
				// other text gives false, yet the method still returns true because the key was
				// found.
				isUsingLookFile = value == "on";

				return true;
			}
			else
			{
				isUsingLookFile = false;

				return false;
			}
		}

		#endregion



		#region CameraSeries

		public override bool TryExtractCameraSeries(Dictionary<string, string> infoValues, out CameraSeries value)
		{
			// The fallback is assigned before the lookup, so IpStreaming is what callers receive
			// when the hardware id key is absent.
			value = CameraSeries.IpStreaming;

			if (infoValues.TryGetValue(HardwareIdKey, out var aux))
			{
				value = ConvertStringToCameraSeries(aux);
				return true;
			}

			return false;
		}

		#endregion



		#region LensMountStatus

		public override bool TryExtractLensMountStatus(IReadOnlyDictionary<string, string> infoValues, out bool status)
		{
			if (infoValues.TryGetValue(LensMountStatusKey, out var value))
			{
				// The value is lower-cased first, so "ON" and "On" also count as mounted, unlike
				// the look-file flag.
				status = value.ToLower() == "on";

				return true;
			}
			else
			{
				// A missing key reports the lens as mounted (true), the opposite fallback from the
				// look-file flag. The false return still marks the miss.
				status = true;

				return false;
			}
		}

		#endregion



		#region LensName

		public override bool TryExtractLensName(IReadOnlyDictionary<string, string> infoValues, out string name)
		{
			if (infoValues.TryGetValue(LensNameKey, out var value))
			{
				name = value;

				return true;
			}
			else
			{
				// Null on a miss, so callers must check the return value before using the name.
				name = null;

				return false;
			}
		}

		#endregion



		#region LensFocusSwitchStatus

		public override bool TryExtractLensFocusSwitchStatus(IReadOnlyDictionary<string, string> infoValues, out LensFocusSwitch status)
		{
			if (infoValues.TryGetValue(LensFocusSwitchStatusKey, out var value))
			{
				status = ConvertStringToLensFocusSwitch(value);

				return true;
			}
			else
			{
				// None is the fallback for a missing key.
				status = LensFocusSwitch.None;

				return false;
			}
		}

		#endregion



		#region LensIrisSwitchStatus

		public override bool TryExtractLensIrisSwitchStatus(IReadOnlyDictionary<string, string> infoValues, out LensIrisSwitch status)
		{
			if (infoValues.TryGetValue(LensIrisSwitchStatusKey, out var value))
			{
				status = ConvertStringToLensIrisSwitch(value);

				return true;
			}
			else
			{
				status = LensIrisSwitch.None;

				return false;
			}
		}

		#endregion



		#region LensZoomSwitchStatus

		public override bool TryExtractLensZoomSwitchStatus(IReadOnlyDictionary<string, string> infoValues, out LensZoomSwitch status)
		{
			if (infoValues.TryGetValue(LensZoomSwitchStatusKey, out var value))
			{
				status = ConvertStringToLensZoomSwitch(value);

				return true;
			}
			else
			{
				status = LensZoomSwitch.None;

				return false;
			}
		}

        #endregion



        #region FocusDetect

        public override bool TryExtractFocusDetect(Dictionary<string, string> infoValues, out FocusDetectState mode)
        {
            bool result = false;
            // Off is the value left in place when the key is absent.
            mode = FocusDetectState.Off;

            if (infoValues.TryGetValue(FocusDetectKey, out var value))
            {
                mode = ConvertStringToFocusDetect(value);
                result = true;
            }

            return result;

        }

        #endregion



        #region FocusDetectList

        public override bool TryExtractFocusDetectList(Dictionary<string, string> infoValues, out List<FocusDetectState> list)
        {
            // TryGetValue leaves the string null on a miss, and the null check below relies on
            // that to skip splitting. The found flag is returned unchanged at the end.
            var isContainsKey = infoValues.TryGetValue(FocusDetectListKey, out var focusDetectListString);
            List<FocusDetectState> focusDetectList = new();

            if(focusDetectListString != null)
            {
				focusDetectListString.Split(',').ForEach(s =>
				{
					// Each comma-separated token maps to one state, and any unrecognised token
					// maps to Off, so the list keeps one entry per token. For example,
					// "faceonly,ppl_catch,xyz" gives FaceOnly, PeopleCatch, Off. Tokens are
					// matched exactly, without trimming or case folding.
					focusDetectList.Add(s switch
					{
						"faceonly"		=> FocusDetectState.FaceOnly,
						"facecatch"		=> FocusDetectState.FaceCatch,
						"ppl_only"		=> FocusDetectState.PeopleOnly,
						"ppl_catch"		=> FocusDetectState.PeopleCatch,
						"anml_only"		=> FocusDetectState.AnimalsOnly,
						"anml_catch"	=> FocusDetectState.AnimalsCatch,
						_				=> FocusDetectState.Off,
					});
				});
			}

            // On a miss the out list is empty rather than null.
            list = new List<FocusDetectState>(focusDetectList);

            return isContainsKey;

        }


        #endregion

        #region FocusDetect_model

        /// <summary>
        /// This checks FocusDetectFaceaeListKey, not the FocusDetectFaceaeKey that the extract
        /// method below reads.
        /// </summary>
        public override bool ContainsFocusDetectFaceaeListKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == FocusDetectFaceaeListKey);
        }

        public override bool TryExtractFocusDetectFaceae(Dictionary<string, string> infoValues, out FocusDetectFaceaeState mode)
        {
            bool result = false;
            // Off is the fallback when FocusDetectFaceaeKey is absent.
            mode = FocusDetectFaceaeState.Off;

            if (infoValues.TryGetValue(FocusDetectFaceaeKey, out var value))
            {
                mode = ConvertStringToFocusDetectFaceae(value);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// This checks FocusDetectEyeListKey, while the extract method below reads
        /// FocusDetectEyeKey.
        /// </summary>
        public override bool ContainsFocusDetectEyeListKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == FocusDetectEyeListKey);
        }

        public override bool TryExtractFocusDetectEye(Dictionary<string, string> infoValues, out FocusDetectEyeState mode)
        {
            bool result = false;
            mode = FocusDetectEyeState.Off;

            if (infoValues.TryGetValue(FocusDetectEyeKey, out var value))
            {
                mode = ConvertStringToFocusDetectEye(value);
                result = true;
            }

            return result;
        }
        #endregion


        #region FocusDetect_Tracking_model

        public override bool ContainsFocusTargetActionListKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == FocusTargetActionListKey);
        }

        public override bool TryExtractAutoFocusLock(Dictionary<string, string> infoValues, out AutoFocusLockState mode)
        {
            bool result = false;
            // Off is the fallback when the lock key is absent.
            mode = AutoFocusLockState.Off;

            if (infoValues.TryGetValue(AutoFocusLockKey, out var value))
            {
                mode = ConvertStringToAutoFocusLock(value);
                result = true;
            }

            return result;
        }
        #endregion


        #region Assist

        public override bool ContainsAssistFocusGuide(Dictionary<string, string> infoValues)
        {
            // Only the output-one guide key is checked.
            return infoValues.Any(i => i.Key == AssistFocusGuideOutputOneKey);
        }

        #endregion

        #region CropCount

        public override bool ContainsCropCountKey(Dictionary<string, string> infoValues)
		{
			return infoValues.Any(i => i.Key == CropCountKey);
		}

		/// <summary>
		/// Returns true only when the count key exists and parses to 1 or more. "0" or a missing
		/// key gives false, "2" gives true, and non-integer text throws.
		/// </summary>
		public override bool ExistsCrop(Dictionary<string, string> infoValues)
		{
			bool result = false;

			if (infoValues.TryGetValue(CropCountKey, out var value))
			{
				var cropCount = Int32.Parse(value);

				if (cropCount >= 1)
					result = true;
			}

			return result;
		}

		/// <summary>
		/// Reports which of crops 1 and 2 have at least one frame key, whatever the field. Other
		/// numbers are collected but ignored, so keys only for crop 3 give false for both and a
		/// false return.
		/// </summary>
		public override bool TryExtractContainsCrop(Dictionary<string, string> infoValues, out bool containsCrop1, out bool containsCrop2)
		{
			// Holds one number per matching key, so repeats are expected; afterwards only
			// membership is checked.
			var list = new List<int>();

			foreach (var entry in infoValues)
			{
				// The six patterns are tried in order and the first match wins, so each key adds
				// its number at most once.
				if (Regex.IsMatch(entry.Key, CropFrameXKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);
					
					list.Add(cropNumber); 
				}
				else if (Regex.IsMatch(entry.Key, CropFrameYKey))
                {
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);

					list.Add(cropNumber);
				}
				else if (Regex.IsMatch(entry.Key, CropFrameWidthKey))
                {
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);

					list.Add(cropNumber);
				}
				else if (Regex.IsMatch(entry.Key, CropFrameWidthMinKey))
                {
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);

					list.Add(cropNumber);
				}
				else if (Regex.IsMatch(entry.Key, CropFrameWidthMaxKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);

					list.Add(cropNumber);
				}
				else if (Regex.IsMatch(entry.Key, CropFrameHeightKey))
                {
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);

					list.Add(cropNumber);
				}
			}

			if (list.Any(i => i == 1))
				containsCrop1 = true;
			else
				containsCrop1 = false;

			if (list.Any(i => i == 2))
				containsCrop2 = true;
			else
				containsCrop2 = false;

			// True when either crop 1 or crop 2 was seen.
			if (containsCrop1 || containsCrop2)
				return true;
			else
				return false;
		}

        #endregion



        #region CropList and Crop Key

        /// <summary>
        /// Stops on the first key that matches any of the six frame patterns. These are the same
        /// patterns that ExtractCropList and TryExtractContainsCrop use.
        /// </summary>
        public override bool ContainsCropKey(Dictionary<string, string> infoValues)
		{
			foreach (var entry in infoValues)
			{
				if (Regex.IsMatch(entry.Key, CropFrameXKey) ||
					Regex.IsMatch(entry.Key, CropFrameYKey) ||
					Regex.IsMatch(entry.Key, CropFrameWidthKey) ||
					Regex.IsMatch(entry.Key, CropFrameWidthMinKey) ||
					Regex.IsMatch(entry.Key, CropFrameWidthMaxKey) ||
					Regex.IsMatch(entry.Key, CropFrameHeightKey))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Merges every crop frame key into one CropActionInfo per crop number, created when that
		/// number first appears, in dictionary enumeration order. Fields without a key keep their
		/// defaults: an X of 100 and a height of 50 for crop 1 give one record with Number 1,
		/// CenterX 100 and Height 50.
		/// </summary>
		public override List<CropActionInfo> ExtractCropList(Dictionary<string, string> infoValues)
		{
			var cropList = new List<CropActionInfo>();

			foreach (var entry in infoValues)
			{
				// Branches are tried in order and the first matching pattern decides the field.
				// Width is tested before WidthMin and WidthMax, so a key matching both sets Width
				// only.
				if (Regex.IsMatch(entry.Key, CropFrameXKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);
					// Values must be integer text; anything else throws and ends the whole
					// extraction.
					var cropX = Int32.Parse(entry.Value);
					// FirstOrDefault gives null when the number has no record yet, which selects
					// the add branch and creates the record with this one field set.
					var cropInfo = cropList.FirstOrDefault(c => c.Number == cropNumber);

					if (cropInfo != null)
						cropInfo.CenterX = cropX;
					else
						cropList.Add(new CropActionInfo { Number = cropNumber, CenterX = cropX });
				}
				else if (Regex.IsMatch(entry.Key, CropFrameYKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);
					var cropY = Int32.Parse(entry.Value);
					var cropInfo = cropList.FirstOrDefault(c => c.Number == cropNumber);

					if (cropInfo != null)
						cropInfo.CenterY = cropY;
					else
						cropList.Add(new CropActionInfo { Number = cropNumber, CenterY = cropY });
				}
				else if (Regex.IsMatch(entry.Key, CropFrameWidthKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);
					var cropWidth = Int32.Parse(entry.Value);
					var cropInfo = cropList.FirstOrDefault(c => c.Number == cropNumber);

					if (cropInfo != null)
						cropInfo.Width = cropWidth;
					else
						cropList.Add(new CropActionInfo { Number = cropNumber, Width = cropWidth });
				}
				else if (Regex.IsMatch(entry.Key, CropFrameWidthMinKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);
                    var widthMin = Int32.Parse(entry.Value);
					var cropInfo = cropList.FirstOrDefault(c => c.Number == cropNumber);

					if (cropInfo != null)
						cropInfo.WidthMin = widthMin;
					else
						cropList.Add(new CropActionInfo { Number = cropNumber, WidthMin = widthMin });
				}
				else if (Regex.IsMatch(entry.Key, CropFrameWidthMaxKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);
					var widthMax = Int32.Parse(entry.Value);
					var cropInfo = cropList.FirstOrDefault(c => c.Number == cropNumber);

					if (cropInfo != null)
						cropInfo.WidthMax = widthMax;
					else
						cropList.Add(new CropActionInfo { Number = cropNumber, WidthMax = widthMax });
				}
				else if (Regex.IsMatch(entry.Key, CropFrameHeightKey))
				{
					var cropNumber = Int32.Parse(Regex.Match(entry.Key, @"\d+").Value);
					var cropHeight = Int32.Parse(entry.Value);
					var cropInfo = cropList.FirstOrDefault(c => c.Number == cropNumber);

					if (cropInfo != null)
						cropInfo.Height = cropHeight;
					else
						cropList.Add(new CropActionInfo { Number = cropNumber, Height = cropHeight });
				}
			}

			return cropList;
		}

        #endregion



        #region Output Source Crop

        /// <summary>
        /// Pattern match over every key, true on the first hit. An empty dictionary gives false.
        /// </summary>
        public override bool ContainsOutputSourceCropSelectableItemsKey(Dictionary<string, string> infoValues)
        {
			foreach (var entry in infoValues)
            {
				if (Regex.IsMatch(entry.Key, OutputSourceCropSelectableItemsKey))
					return true;
            }

			return false;
        }
		#endregion
	}
}
