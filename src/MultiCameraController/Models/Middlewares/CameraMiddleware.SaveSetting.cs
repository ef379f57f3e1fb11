/*
 * Sends a save command to each camera in parallel and gathers a per-MAC success or failure for a
 * Redux action. ExecuteSaveSetting starts one ExecuteSave task per protocol, waits for them up to
 * a shared timeout, then pairs each task with its protocol by position. A camera counts as saved
 * only when its task ran to completion, the fetch succeeded and every livescope-status header is
 * "0".
 */
using static MultiCameraController.Models.Middlewares.HttpCommunication;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using NLog;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MultiCameraController.Models.Middlewares;

public partial class CameraMiddleware
{
    private SaveSettingResultSaveUpdatedAction ExecuteSaveSetting(List<CameraProtocol> cameraProtocolList)
    {
        var saveTasks = new Task<FetchResult>[cameraProtocolList.Count];
        foreach (var v in cameraProtocolList.Select((p, i) => new { Protocol = p, Index = i }))
        {
            // 呼び出し元(UIスレッド)で完了を待つので、要求の続きをそのスレッドへ戻さない
            saveTasks[v.Index] = Task.Run(() => ExecuteSave(v.Protocol));
        }

        // WaitAll returns at the timeout even if some tasks are still running; those tasks are
        // reported as Failure below rather than awaited.
        Task.WaitAll(saveTasks, _saveSettingTimeout);

        var result = new SaveSettingResultSaveUpdatedAction { ResultSaveList = [] };

        // Zip relies on saveTasks having the same order and length as cameraProtocolList; results
        // are keyed by MAC, so a repeated MAC keeps the last camera's outcome.
        foreach (var task in saveTasks.Zip(cameraProtocolList, (t, p) => new { SaveTask = t, p.MacAddress }))
        {
            if (task.SaveTask.IsCompleted && task.SaveTask.Status == TaskStatus.RanToCompletion)
            {
                var fetchResult = task.SaveTask.Result;
                if (fetchResult is { IsSuccess: true })
                {
                    var headerMap = fetchResult.GetHeaders("livescope-status").ToList();
                    // All is true on an empty sequence, so a response with no livescope-status
                    // header counts as Success.
                    if (headerMap.All(s => s == "0"))
                    {
                        result.ResultSaveList[task.MacAddress] = ResultSave.Success;
                    }
                    else if (headerMap.All(s => s == "410"))
                    {
                        result.ResultSaveList[task.MacAddress] = ResultSave.Failure;
                    }
                    else
                    {
                        result.ResultSaveList[task.MacAddress] = ResultSave.Failure;
                    }
                }
                else
                {
                    result.ResultSaveList[task.MacAddress] = ResultSave.Failure;
                }
            }
            else
            {
                result.ResultSaveList[task.MacAddress] = ResultSave.Failure;
            }
        }

        return result;
    }

    private async Task<FetchResult> ExecuteSave(CameraProtocol p)
    {
        var systemActionQuery = p.CreateSystemActionQuery(SystemAction.Save);

        Logger.Info($"{p.Host}, {systemActionQuery}");

        return await p.ExecuteCommand(systemActionQuery);
    }

    private int ConvertImageDisplayTypeToNextMacOrder(ImageDisplayType displayType)
    {
        // D3x3 and any unlisted layout both yield -1.
        return displayType switch
               {
                   ImageDisplayType.D1x1 => 0,
                   ImageDisplayType.D2x2 => 3,
                   ImageDisplayType.D3x3 => -1,
                   ImageDisplayType.L1S5 => 5,
                   _ => -1
               };
    }

}
