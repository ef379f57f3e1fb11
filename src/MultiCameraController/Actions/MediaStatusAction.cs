/*
 * Declares recording status actions for one camera: continuous status, recording mode, recording
 * command, RECMAIN, the proxy, sub, audio and chunk functions, and a per-output information map.
 * Every class receives the MAC address and value in its constructor and keeps them behind private
 * setters, so an action cannot be changed once built. RECMAIN and the four function classes expose
 * their payload as Value, while the first three use a named property.
 */
using MultiCameraController.Models.States;
using System.Collections.Generic;

// 撮影/記録状態 マネージャーのアクションはここに記述します

namespace MultiCameraController.Actions
{
    // 収録継続状態更新
    public class MediaRecordingContinuousStatusUpdatedAction : Redux.IAction
    {
        /// <summary>
        /// No check is done on mac or the status; whatever the caller passes is what the action
        /// reports.
        /// </summary>
        public MediaRecordingContinuousStatusUpdatedAction(string mac, MediaRecordingContinuousStatus continuousStatus)
        {
            MacAddress = mac;
            RecordingContinuousStatus = continuousStatus;
        }
        public string MacAddress { get; private set; }
        public MediaRecordingContinuousStatus RecordingContinuousStatus { get; private set; }
    }
    // 収録モード[Recordモード]更新
    public class MediaRecordingModeUpdatedAction : Redux.IAction
    {
        public MediaRecordingModeUpdatedAction(string mac, MediaRecordingMode recordingMode)
        {
            MacAddress = mac;
            RecordingMode = recordingMode;
        }
        public string MacAddress { get; private set; }
        public MediaRecordingMode RecordingMode { get; private set; }
    }
    // 収録コントロール更新
    public class MediaRecordingCommandUpdatedAction : Redux.IAction
    {
        public MediaRecordingCommandUpdatedAction(string mac, MediaRecordingCommand recordingCommand)
        {
            MacAddress = mac;
            RecordingCommand = recordingCommand;
        }
        public string MacAddress { get; private set; }
        public MediaRecordingCommand RecordingCommand { get; private set; }
    }
    // RECMAIN更新
    public class MediaRecordingMainUpdatedAction : Redux.IAction
    {
        /// <summary>
        /// RECMAIN arrives as a raw int rather than an enum like the other recording fields, so
        /// this class applies no range to it.
        /// </summary>
        public MediaRecordingMainUpdatedAction(string mac, int main)
        {
            MacAddress = mac;
            Value = main;
        }
        public string MacAddress { get; private set; }
        public int Value { get; private set; }
    }
    // Function Proxy更新
    public class MediaRecordingFunctionProxyUpdatedAction : Redux.IAction
    {
        /// <summary>
        /// The four function actions share one shape and differ only in the enum type of Value.
        /// </summary>
        public MediaRecordingFunctionProxyUpdatedAction(string mac, MediaRecordingFunctionProxy proxy)
        {
            MacAddress = mac;
            Value = proxy;
        }
        public string MacAddress { get; private set; }
        public MediaRecordingFunctionProxy Value { get; private set; }
    }
    // Function SUB更新
    public class MediaRecordingFunctionSubUpdatedAction : Redux.IAction
    {
        public MediaRecordingFunctionSubUpdatedAction(string mac, MediaRecordingFunctionSub sub)
        {
            MacAddress = mac;
            Value = sub;
        }
        public string MacAddress { get; private set; }
        public MediaRecordingFunctionSub Value { get; private set; }
    }
    // Function Audio更新
    public class MediaRecordingFunctionAudioUpdatedAction : Redux.IAction
    {
        public MediaRecordingFunctionAudioUpdatedAction(string mac, MediaRecordingFunctionAudio audio)
        {
            MacAddress = mac;
            Value = audio;
        }
        public string MacAddress { get; private set; }
        public MediaRecordingFunctionAudio Value { get; private set; }
    }
    // Function Chunk更新
    public class MediaRecordingFunctionChunkUpdatedAction : Redux.IAction
    {
        public MediaRecordingFunctionChunkUpdatedAction(string mac, MediaRecordingFunctionChunk chunk)
        {
            MacAddress = mac;
            Value = chunk;
        }
        public string MacAddress { get; private set; }
        public MediaRecordingFunctionChunk Value { get; private set; }
    }
    // Recording Information更新
    public class MediaRecordingInformationListpdatedAction : IMediaStatusUpdatedAction
    {
        /// <summary>
        /// Implements IMediaStatusUpdatedAction, unlike the other actions in this file, and keeps
        /// the dictionary reference it is given rather than copying it; integer keys map to
        /// OutputInformation entries.
        /// </summary>
        public MediaRecordingInformationListpdatedAction(string mac, IReadOnlyDictionary<int, OutputInformation> infoList)
        {
            MacAddress = mac;
            RecordingInformationList = infoList;
        }
        public string MacAddress { get; private set; }
        /// <summary>
        /// Typed as IReadOnlyDictionary, so holders of the action cannot add or remove entries
        /// through this property.
        /// </summary>
        public IReadOnlyDictionary<int, OutputInformation> RecordingInformationList { get; private set; }
    }

}
