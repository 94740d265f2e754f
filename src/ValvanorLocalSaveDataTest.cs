/*
 * Runs a local save data round trip as a test case, one asynchronous step at a time. It deletes
 * any existing file, saves with the initial-boot flag cleared, loads again to check the flag
 * stayed cleared, then deletes the file and reports success.
 */
using UnityEngine;

public class ValvanorLocalSaveDataTest : ValvanorTestCase
{
	public enum State
	{
		Delete,
		Load,
		Save,
		Load2,
		Delete2,
		Wait
	}
	/// <summary>
	/// Defaults to Delete, the first enum member, so the test starts by removing any old file; Wait
	/// parks Update while a request is outstanding.
	/// </summary>
	private State state;

	void Start ()
	{
		// Starts from a fresh Data object so Save writes known values.
		GARRIREXRacing.service.localSaveData.data = new LocalSaveDataService.Data();
	}

	void Update ()
	{
		// Set every frame so each request below uses the test file name.
		GARRIREXRacing.service.localSaveData.FILENAME = "TestSaveData";
		switch(state)
		{
		case State.Delete:
			// Switching to Wait before sending the request keeps Update from sending it again on
			// the next frame; the callback picks the next step.
			state = State.Wait;
			GARRIREXRacing.service.localSaveData.Request(new LocalSaveDataService.RequestContext (LocalSaveDataService.RequestType.Delete), (LocalSaveDataService.ResultContext c, AsyncRequestError err) =>
			                                        		{
				// A missing file counts as success, since a first run may have nothing to delete.
				if(err != AsyncRequestError.Success && err != AsyncRequestError.LocalSaveDataServiceDeleteFileNotFound)
				{
					Fail ();
				}else{
					state = State.Save;
				}
			});
			break;
		case State.Load:{
			state = State.Wait;
			GARRIREXRacing.service.localSaveData.Request(new LocalSaveDataService.RequestContext (LocalSaveDataService.RequestType.Load), (LocalSaveDataService.ResultContext c, AsyncRequestError err) =>
			                                        		{
				if(err != AsyncRequestError.Success)
				{
					Fail ();
				}else{
					state = State.Save;
				}
			});
			break;}
		case State.Save:
			// 初回フラグを落とす
			state = State.Wait;
			GARRIREXRacing.service.localSaveData.data.isInitialBoot = false;
			GARRIREXRacing.service.localSaveData.Request(new LocalSaveDataService.RequestContext (LocalSaveDataService.RequestType.Save), (LocalSaveDataService.ResultContext c, AsyncRequestError err) =>
			                                        		{
				if(err != AsyncRequestError.Success)
				{
					Fail ();
				}else{
					state = State.Load2;
				}
			});
			break;
		case State.Load2:
			state = State.Wait;
			GARRIREXRacing.service.localSaveData.Request(new LocalSaveDataService.RequestContext (LocalSaveDataService.RequestType.Load), (LocalSaveDataService.ResultContext c, AsyncRequestError err) =>
			                                        		{
				if(err != AsyncRequestError.Success)
				{
					Fail ();
				}else{
					// 2回目のロードだから初回起動フラグが立たないはず
					if(GARRIREXRacing.service.localSaveData.data.isInitialBoot)
					{
						Fail ();
					}
					// The flow moves on to Delete2 even after a failed flag check, so the test
					// file is still removed.
					state = State.Delete2;
				}
			});
			break;
		case State.Delete2:
			state = State.Wait;
			GARRIREXRacing.service.localSaveData.Request(new LocalSaveDataService.RequestContext (LocalSaveDataService.RequestType.Delete), (LocalSaveDataService.ResultContext c, AsyncRequestError err) =>
			                                        		{
				if(err != AsyncRequestError.Success){
					Fail ();
					state = State.Wait;
				}else{
					Success ();
					state = State.Wait;
				}
			});
			break;
		}
	}
}
