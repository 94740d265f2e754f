/*
 * Drives the title screen. It loads local save data once per app run, then runs three network
 * requests in a chain, loads the text list, and finally loads the OutGame scene. Request callbacks
 * only store error codes in volatile fields. Update calls the current phase delegate, which polls
 * those codes: None means still waiting, Success moves to the next phase, and any other value
 * shows an error dialog whose OK button retries. networkPhase records the last step started, so a
 * retry resumes at the step that failed.
 */
using System;
using System.Collections;
using UnityEngine;

public class TitleLogoScript : MonoBehaviour
{
    enum NetworkPhase
    {
        GetAPI,
        AssetBundlePath,
        AssetBundleVersionCheck,
    }

    private float elapsedTime = 0;
    private Action UpdatePhase;
    private NetworkPhase networkPhase;

    /// <summary>
    /// None while a request is pending. It is written by async callbacks and read by the polling
    /// phases.
    /// </summary>
    private volatile AsyncRequestError errorAutoLoad = AsyncRequestError.None;
    private volatile AsyncRequestError errorNetwork = AsyncRequestError.None;

    /// <summary>
    /// Static, so only the first title visit in a run triggers the load, ad setup and key cleanup.
    /// Later visits treat the load as already done.
    /// </summary>
    private static bool firstTime = true;

    private void StartPhase(Action update)
    {
        elapsedTime = 0;
        UpdatePhase = update;
    }

    IEnumerator Start()
    {
        UIUtil.StartLoadSpinner();
        StartPhase(this.updateWaitNetwork);
        networkPhase = NetworkPhase.GetAPI;

        if (firstTime)
        {
            StartAutoLoad();
            GARRIREXRacing.service.advertiseService.Initialize();

            firstTime = false;
            OutGamePlayerPrefs.CleaanUpObsoleteKeys();
        }
        else
        {
            DoneAutoLoad();
        }

        // The network chain starts only once the package information service reports ready, polled
        // once per frame.
        while (!GARRIREXRacing.service.packageInfomationService.isReady)
        {
            yield return null;
        }

        StartNetworkAccess();
    }



    private void StartAutoLoad()
    {
        errorAutoLoad = AsyncRequestError.None;
        GARRIREXRacing.service.localSaveData.Request(new LocalSaveDataService.RequestContext(LocalSaveDataService.RequestType.Load), (LocalSaveDataService.ResultContext result, AsyncRequestError err) =>
        {
            switch (err)
            {
                // A missing save file is not an error: fresh data is created and the load counts
                // as successful.
                case AsyncRequestError.LocalSaveDataServiceLoadFileNotFound:
                    GARRIREXRacing.service.localSaveData.data = new LocalSaveDataService.Data();
                    errorAutoLoad = AsyncRequestError.Success;
                    break;
                case AsyncRequestError.Success:
                    errorAutoLoad = AsyncRequestError.Success;
                    break;
                default:
                    errorAutoLoad = err;
                    break;
            }
        });
    }

    private void DoneAutoLoad()
    {
        errorAutoLoad = AsyncRequestError.Success;
    }

    private void StartNetworkAccess()
    {
        // Resetting to None before the request makes updateWaitNetwork wait again instead of
        // re-reading the old error.
        errorNetwork = AsyncRequestError.None;
        switch (networkPhase)
        {
            case NetworkPhase.GetAPI:
                this.requestGetApiUrl();
                break;
            case NetworkPhase.AssetBundlePath:
                this.requestAssetBundlePath();
                break;
            case NetworkPhase.AssetBundleVersionCheck:
                this.requestAssetBundleVersionCheck();
                break;
        }
    }

    private void requestGetApiUrl()
    {
        networkPhase = NetworkPhase.GetAPI;

        var req = new JalvoDex.Protocol.TopGetApiUrl.Request();

        GARRIREXRacing.service.bsConnection.TopGetApiUrl(
            req,
            (JalvoDex.Protocol.TopGetApiUrl.Response result, AsyncRequestError err) =>
            {
                // Each successful step starts the next one. A failure stops the chain and leaves
                // networkPhase at that step for the retry.
                if (err == AsyncRequestError.Success)
                {
                    this.requestAssetBundlePath();
                }
                else
                {
                    errorNetwork = err;
                }
            });
    }

    private void requestAssetBundlePath()
    {
        networkPhase = NetworkPhase.AssetBundlePath;

        GARRIREXRacing.service.assetBundlePath.Request(
            null,
            (object result, AsyncRequestError err) =>
            {
                if (err == AsyncRequestError.Success)
                {
                    this.requestAssetBundleVersionCheck();
                }
                else
                {
                    errorNetwork = err;
                }
            });
    }
    private void requestAssetBundleVersionCheck()
    {
        networkPhase = NetworkPhase.AssetBundleVersionCheck;

        GARRIREXRacing.service.assetBundleVersionCheck.Request(
            null,
            (object result, AsyncRequestError err) =>
            {
                // The last step reports its result directly, and Success here ends the network
                // phase.
                errorNetwork = err;
            });
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;

        if (UpdatePhase != null)
            UpdatePhase();
    }

    /// <summary>
    /// On success, terms of service are set up, the maintenance flag is cleared and text loading
    /// starts. On failure, the dialog waits until the error dialog service is ready.
    /// </summary>
    void updateWaitNetwork()
    {
        AsyncRequestError err = errorNetwork;
        switch (err)
        {
            case AsyncRequestError.Success:
            GARRIREXRacing.service.termsOfService.Init();
            GARRIREXRacing.instance.inMaintenance = false;
            StartLoadText();
            StartPhase(this.updateWaitLoadText);
            break;
            case AsyncRequestError.None:
            break;
            default:
            if (GARRIREXRacing.service.errorDialog.isReady)
            {
                showErrorDialog(
                    err,
                    () =>
                    {
                        // A maintenance error skips text loading, sets the maintenance flag and
                        // goes straight to waiting for the local save load.
                        if (htmlControllerBase.isMaintenance(err))
                        {
                            GARRIREXRacing.service.termsOfService.Init();
                            GARRIREXRacing.instance.inMaintenance = true;
                            StartPhase(this.updateWaitAutoLoad);
                        }
                        else
                        {
                            StartNetworkAccess();
                        }
                    });
            }
            break;
        }
    }

    void updateWaitLoadText()
    {
        switch (GARRIREXRacing.service.textList.lastLoadError)
        {
        case AsyncRequestError.Success:
            StartPhase(this.updateWaitAutoLoad);
            break;
        case AsyncRequestError.None:
            break;
        // A failed text load is retried at once, without a dialog.
        default:
            StartLoadText();
            break;
        }
    }

    private void StartLoadText()
    {
        GARRIREXRacing.service.textList.LoadText();
    }

    /// <summary>
    /// Nothing is checked until the error dialog service is ready, so a load error can always be
    /// shown.
    /// </summary>
    void updateWaitAutoLoad()
    {
        if (GARRIREXRacing.service.errorDialog.isReady)
        {
            switch (errorAutoLoad)
            {
                case AsyncRequestError.Success:
                    this.startGame();
                    break;
                case AsyncRequestError.None:
                    break;
                default:
                    showErrorDialog(
                        errorAutoLoad,
                        () =>
                        {
                            this.StartAutoLoad();
                        });
                    break;
            }
        }
    }

    void startGame()
    {
        UIUtil.StopLoadSpinner();
        // Clearing the phase stops Update from polling before the scene changes.
        UpdatePhase = null;
        Application.LoadLevel("OutGame");
    }

    private void showErrorDialog(AsyncRequestError err, Action callback)
    {
        UIUtil.StopLoadSpinner();
        // The spinner is stopped while the dialog is up and restarted when OK is pressed, just
        // before the retry callback runs.
        GARRIREXRacing.service.errorDialog.ShowErrorMessageOneButton((int)err, () =>
        {
            UIUtil.StartLoadSpinner();
            callback();
        }, ErrorDialogService.ButtonResult.OK);
    }

}
