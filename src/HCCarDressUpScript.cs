/*
 * Drives the car dress-up screen. Named UI events arrive as argument dictionaries, and each
 * handler parses its fields, may switch the garage camera, and for an edit sends one server
 * packet. Every edit follows the same three-step chain. A request method fills a protocol request
 * with the chosen value and the player data reference, then hands it to openSendPacket together
 * with a matching send method. The send method calls the connection with a callback. On success
 * the callback closes the send, applies the server's returned value to the displayed car and
 * advances the web page.
 */
using UnityEngine;
using System.Collections.Generic;
using JalvoDex.Protocol;
using static GARRIREXRacing;

public class HCCarDressUpScript : htmlControllerBase
{	
	/// <summary>
	/// Event names shared by AddEventHandler and RemoveEventHandler. Using the same constant in
	/// both keeps each registration paired with its removal; each string has to match what the page
	/// raises.
	/// </summary>
	private const string eventIDEnter = "OnCarDressUp";
	private const string eventIDExit = "OnMoveDressUp";
	private const string eventIDTabSelect = "OnDressUpTabSelected";
	private const string eventIDSelectColor = "OnColorSelected";
	private const string eventIDSelectWheel = "OnWheelSelected";
	private const string eventIDSelectAero = "OnAeroSelected";
	private const string eventIDSelectWing = "OnWingSelected";
	private const string eventIDSelectNeon = "OnNeonSelected";
	private const string eventIDRemoveSticker = "OnStickerRemoved";
	private const string eventIDSelectWingAero = "OnWingAeroSelected";

	/*------------------         EventHandlers        ------------------*/
	private void OnEnter(IDictionary<string, object> args)
	{
		// Points the camera at the color view first, then asks the server for dress-up info. The
		// page is advanced only later, in callbackDressUpInfoPacket, with JSON built from that
		// response, not here.
		OnUIEventHandlerBase(args, true);
		changeCameraMode(GarageCameraController.CameraMode.Color);
		requestDressUpInfo();
	}
	
	private void OnExit(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		// Leaving restores the default camera and advances the page without any server call.
		changeCameraMode(GarageCameraController.CameraMode.Default);
		webController.NextPage();
	}
	
	private void OnTabSelect(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		string type;
		try
		{
			ParseStringErrCodes status;
			status.KeyNotFound = WebViewErrorCode.CarDressUpTabSelectTypeNotFound;
			status.InvalidCast = WebViewErrorCode.CarDressUpTabSelectTypeInvalidCast;
			// If parsing throws, the handler returns before NextPage, so a bad tab event leaves
			// both the camera and the page as they were.
			type = ParseString(args, "type", status, false);
		}
		catch(System.Exception)
		{
			return;
		}
		
		// A type string outside these five, for example "Sticker", hits the default branch: the
		// camera stays where it is, but the page is still advanced below.
		switch(type)
		{
		case "Color":
			changeCameraMode(GarageCameraController.CameraMode.Color);
			break;
		case "Wing":
			changeCameraMode(GarageCameraController.CameraMode.Wing);
			break;
		case "Aero":
			changeCameraMode(GarageCameraController.CameraMode.Aero);
			break;
		case "Wheel":
			changeCameraMode(GarageCameraController.CameraMode.Wheel);
			break;
		case "Neon":
			changeCameraMode(GarageCameraController.CameraMode.Neon);
			break;
		default:
			break;
		}
		webController.NextPage();
	}
	
	private void OnSelectColor(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int index;
		try
		{
			ParseIntErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarDressUpColorSelectIndexNotFound;
			status.InvalidCast = WebViewErrorCode.CarDressUpColorSelectIndexInvalidCast;
			status.Overflow = WebViewErrorCode.CarDressUpColorSelectIndexOverflow;
			// Each failure cause gets its own error code for this field. If ParseInt throws, the
			// handler returns and nothing is sent. The index is forwarded without a range check,
			// so the server decides whether it is valid.
			index = ParseInt(args, "index", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		requestSetColor(index);
	}
	
	private void OnSelectWheel(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int id;
		try
		{
			ParseIntErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarDressUpWheelSelectIdNotFound;
			status.InvalidCast = WebViewErrorCode.CarDressUpWheelSelectIdInvalidCast;
			status.Overflow = WebViewErrorCode.CarDressUpWheelSelectIdOverflow;
			// Wheels are chosen by an "id" key rather than "index", and the value goes out as
			// wheelId.
			id = ParseInt(args, "id", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		requestSetWheel(id);
	}
	
	private void OnSelectAero(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int index;
		try
		{
			ParseIntErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarDressUpAeroSelectIndexNotFound;
			status.InvalidCast = WebViewErrorCode.CarDressUpAeroSelectIndexInvalidCast;
			status.Overflow = WebViewErrorCode.CarDressUpAeroSelectIndexOverflow;
			index = ParseInt(args, "index", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		requestSetAero(index);
	}
	
	private void OnSelectWing(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int index;
		try
		{
			ParseIntErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarDressUpWingSelectIndexNotFound;
			status.InvalidCast = WebViewErrorCode.CarDressUpWingSelectIndexInvalidCast;
			status.Overflow = WebViewErrorCode.CarDressUpWingSelectIndexOverflow;
			index = ParseInt(args, "index", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		requestSetWing(index);
	}
	
	private void OnSelectNeon(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int id;
		try
		{
			ParseIntErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarDressUpNeonSelectIdNotFound;
			status.InvalidCast = WebViewErrorCode.CarDressUpNeonSelectIdInvalidCast;
			status.Overflow = WebViewErrorCode.CarDressUpNeonSelectIdOverflow;
			// Same pattern as the wheel handler: the "id" key becomes neonId in the request.
			id = ParseInt(args, "id", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		requestSetNeon(id);
	}
	
	private void OnSelectWingAero(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int dressUpCarId;
		int colorIndex;
		int wingAeroIndex;
		bool removeSticker;
		string cameraType;
		
		// All five fields are parsed inside one try block. A failure on any of them, including the
		// last one, returns before the camera changes or the packet is built, so a partial request
		// is never sent.
		try
		{
			ParseIntErrorCodes dressUpCarIdStatus;
			dressUpCarIdStatus.KeyNotFound = WebViewErrorCode.CarDressUpWingAeroSelectDressUpCarIdNotFound;
			dressUpCarIdStatus.InvalidCast = WebViewErrorCode.CarDressUpWingAeroSelectDressUpCarIdInvalidCast;
			dressUpCarIdStatus.Overflow = WebViewErrorCode.CarDressUpWingAeroSelectDressUpCarIdOverflow;
			dressUpCarId = ParseInt(args, "dress_up_car_id", dressUpCarIdStatus);
			
			ParseIntErrorCodes colorIndexStatus;
			colorIndexStatus.KeyNotFound = WebViewErrorCode.CarDressUpWingAeroSelectColorIndexNotFound;
			colorIndexStatus.InvalidCast = WebViewErrorCode.CarDressUpWingAeroSelectColorIndexInvalidCast;
			colorIndexStatus.Overflow = WebViewErrorCode.CarDressUpWingAeroSelectColorIndexOverflow;
			colorIndex = ParseInt(args, "color_index", colorIndexStatus);
			
			ParseIntErrorCodes wingAeroIndexStatus;
			wingAeroIndexStatus.KeyNotFound = WebViewErrorCode.CarDressUpWingAeroSelectWingAeroIndexNotFound;
			wingAeroIndexStatus.InvalidCast = WebViewErrorCode.CarDressUpWingAeroSelectWingAeroIndexInvalidCast;
			wingAeroIndexStatus.Overflow = WebViewErrorCode.CarDressUpWingAeroSelectWingAeroIndexOverflow;
			wingAeroIndex = ParseInt(args, "wing_aero_index", wingAeroIndexStatus);
			
			ParseBoolErrorCodes removeStickerStatus;
			removeStickerStatus.KeyNotFound = WebViewErrorCode.CarDressUpWingAeroSelectRemoveStickerNotFound;
			removeStickerStatus.InvalidCast = WebViewErrorCode.CarDressUpWingAeroSelectRemoveStickerInvalidCast;
			removeSticker = ParseBool(args, "remove_sticker", removeStickerStatus);
			
			ParseStringErrCodes cameraTypeStatus;
			cameraTypeStatus.KeyNotFound = WebViewErrorCode.CarDressUpWingAeroSelectCameraTypeNotFound;
			cameraTypeStatus.InvalidCast = WebViewErrorCode.CarDressUpWingAeroSelectCameraTypeInvalidCast;
			cameraType = ParseString(args, "camera_type", cameraTypeStatus);
		}
		catch(System.Exception)
		{
			return;
		}

		// Only "Wing" selects the wing camera. "Aero" and any other value, such as "Neon", fall
		// back to the aero camera.
		switch(cameraType)
		{
		case "Wing":
			changeCameraMode(GarageCameraController.CameraMode.Wing);
			break;
		case "Aero":
			changeCameraMode(GarageCameraController.CameraMode.Aero);
			break;
		default:
			changeCameraMode(GarageCameraController.CameraMode.Aero);
			break;
		}
		
		requestSetWingAero(dressUpCarId, colorIndex, wingAeroIndex, removeSticker);
	}
	
	private void OnRemoveSticker(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		bool remove;
		try
		{
			ParseBoolErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarDressUpSetStickerRemoveNotFound;
			status.InvalidCast = WebViewErrorCode.CarDressUpSetStickerRemoveInvalidCast;
			// The boolean "remove" is sent as removeSticker. The displayed sticker changes only
			// after the server answers.
			remove = ParseBool(args, "remove", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		requestSetSticker(remove);
	}
	
	/*------------------         Privates        ------------------*/
	
	#region change camera
	private void changeCameraMode(GarageCameraController.CameraMode camera)
	{
		// Every camera change in this class goes through this wrapper to the web controller.
		webController.ChangeGarageCamera(camera);
	}
	#endregion
	
	#region send signal
	private void requestDressUpInfo()
	{
		// The info request carries no fields, unlike the edit requests, which also set the player
		// data reference.
		CarDressUpsGetDressUpInfo.Request packet = new CarDressUpsGetDressUpInfo.Request();
		openSendPacket(packet, sendDressUpInfoPacket);
	}
	
	private void sendDressUpInfoPacket(CarDressUpsGetDressUpInfo.Request request)
	{
		service.bsConnection.CarDressUpsGetDressUpInfo(request, callbackDressUpInfoPacket);
	}
	
	private void callbackDressUpInfoPacket(CarDressUpsGetDressUpInfo.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			// closeSendPacket runs before the display is updated. On failure, handleRequestError
			// gets a null argument and the page is not advanced, so the screen waits where it was.
			closeSendPacket();
			string jsonStr = ViewJson.Converter.ToCarDressUp(instance.playerData, response);
			webController.NextPage(jsonStr);
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestSetColor(int index)
	{
		CarDressUpsSetColor.Request packet = new CarDressUpsSetColor.Request();
		packet.colorIndex = index;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendSetColorPacket);
	}
	
	private void sendSetColorPacket(CarDressUpsSetColor.Request request)
	{
		service.bsConnection.CarDressUpsSetColor(request, callbackSetColorPacket);
	}
	
	private void callbackSetColorPacket(CarDressUpsSetColor.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// The displayed color uses response.colorIndex, not the index that was requested, so
			// the car shown follows the server's answer.
			webController.ChangeCarObjectColor(response.colorIndex);
			webController.NextPage();
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestSetWing(int index)
	{
		CarDressUpsSetWing.Request packet = new CarDressUpsSetWing.Request();
		packet.wingIndex = index;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendSetWingPacket);
	}
	
	private void sendSetWingPacket(CarDressUpsSetWing.Request request)
	{
		service.bsConnection.CarDressUpsSetWing(request, callbackSetWingPacket);
	}
	
	private void callbackSetWingPacket(CarDressUpsSetWing.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// Applies the server's returned wingIndex to the car model, then advances the page.
			webController.ChangeCarWingObject(response.wingIndex);
			webController.NextPage();
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestSetAero(int index)
	{
		CarDressUpsSetAero.Request packet = new CarDressUpsSetAero.Request();
		packet.aeroIndex = index;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendSetAeroPacket);
	}
	
	private void sendSetAeroPacket(CarDressUpsSetAero.Request request)
	{
		service.bsConnection.CarDressUpsSetAero(request, callbackSetAeroPacket);
	}
	
	private void callbackSetAeroPacket(CarDressUpsSetAero.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// Applies the server's returned aeroIndex before the page moves on.
			webController.ChangeCarAeroObject(response.aeroIndex);
			webController.NextPage();
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestSetWingAero(int dressUpCarId, int colorIndex, int wingAeroIndex, bool removeSticker)
	{
		// The wing/aero choice goes out as a single SetDressUp request that also carries the
		// dress-up car id, color index and sticker removal flag.
		CarDressUpsSetDressUp.Request packet = new CarDressUpsSetDressUp.Request();
		packet.dressUpCarId = dressUpCarId;
		packet.colorIndex = colorIndex;
		packet.wingAeroIndex = wingAeroIndex;
		packet.removeSticker = removeSticker;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendSetWingAeroPacket);
	}
	
	private void sendSetWingAeroPacket(CarDressUpsSetDressUp.Request request)
	{
		service.bsConnection.CarDressUpsSetDressUp(request, callbackSetWingAeroPacket);
	}
	
	private void callbackSetWingAeroPacket(CarDressUpsSetDressUp.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// All four values come from the response. Unlike the single-part callbacks, this one
			// passes JSON built from the response to the next page.
			webController.ChangeCarWingAero(response.dressUpCarId, response.colorIndex, response.wingAeroIndex, response.removeSticker);
			webController.NextPage(ViewJson.Converter.ToCarDressUpsSetDressUp(response));
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestSetWheel(int id)
	{
		CarDressUpsSetWheel.Request packet = new CarDressUpsSetWheel.Request();
		packet.wheelId = id;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendSetWheelPacket);
	}
	
	private void sendSetWheelPacket(CarDressUpsSetWheel.Request request)
	{
		service.bsConnection.CarDressUpsSetWheel(request, callbackSetWheelPacket);
	}
	
	private void callbackSetWheelPacket(CarDressUpsSetWheel.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// Applies the server's returned wheelId to the displayed car.
			webController.ChangeCarWheelObject(response.wheelId);
			webController.NextPage();
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestSetNeon(int id)
	{
		CarDressUpsSetNeon.Request packet = new CarDressUpsSetNeon.Request();
		packet.neonId = id;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendSetNeonPacket);
	}
	
	private void sendSetNeonPacket(CarDressUpsSetNeon.Request request)
	{
		service.bsConnection.CarDressUpsSetNeon(request, callbackSetNeonPacket);
	}
	
	private void callbackSetNeonPacket(CarDressUpsSetNeon.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// Applies the server's returned neonId to the displayed car.
			webController.ChangeCarNeonObject(response.neonId);
			webController.NextPage();
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestSetSticker(bool remove)
	{
		CarDressUpsSetSticker.Request packet = new CarDressUpsSetSticker.Request();
		packet.removeSticker = remove;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendSetStickerPacket);
	}
	
	private void sendSetStickerPacket(CarDressUpsSetSticker.Request request)
	{
		service.bsConnection.CarDressUpsSetSticker(request, callbackSetStickerPacket);
	}
	
	private void callbackSetStickerPacket(CarDressUpsSetSticker.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// The sticker state shown is the server's removeSticker value, not the flag that was
			// sent.
			webController.ChangeCarSticker(response.removeSticker);
			webController.NextPage();
		}
		else
			handleRequestError(err, null);
	}
	
	#endregion
	
	/*------------------         View        ------------------*/
	
	public override void AddEventHandler()
	{
		// Registers ten handlers on the shared UIManagerScript instance. RemoveEventHandler must
		// remove exactly the same event and handler pairs, so any handler added here needs a
		// matching removal.
		UIManagerScript uiManager = UIManagerScript.Instance;
		uiManager.AddEventHandler(eventIDEnter, this.OnEnter);
		uiManager.AddEventHandler(eventIDExit, this.OnExit);
		uiManager.AddEventHandler(eventIDTabSelect, this.OnTabSelect);
		uiManager.AddEventHandler(eventIDSelectColor, this.OnSelectColor);
		uiManager.AddEventHandler(eventIDSelectWheel, this.OnSelectWheel);
		uiManager.AddEventHandler(eventIDSelectAero, this.OnSelectAero);
		uiManager.AddEventHandler(eventIDSelectWing, this.OnSelectWing);
		uiManager.AddEventHandler(eventIDSelectNeon, this.OnSelectNeon);
		uiManager.AddEventHandler(eventIDRemoveSticker, this.OnRemoveSticker);
		uiManager.AddEventHandler(eventIDSelectWingAero, this.OnSelectWingAero);
	}
	
	public override void RemoveEventHandler()
	{
		UIManagerScript uiManager = UIManagerScript.Instance;
		// Mirrors AddEventHandler pair for pair.
		uiManager.RemoveEventHandler(eventIDEnter, this.OnEnter);
		uiManager.RemoveEventHandler(eventIDExit, this.OnExit);
		uiManager.RemoveEventHandler(eventIDTabSelect, this.OnTabSelect);
		uiManager.RemoveEventHandler(eventIDSelectColor, this.OnSelectColor);
		uiManager.RemoveEventHandler(eventIDSelectWheel, this.OnSelectWheel);
		uiManager.RemoveEventHandler(eventIDSelectAero, this.OnSelectAero);
		uiManager.RemoveEventHandler(eventIDSelectWing, this.OnSelectWing);
		uiManager.RemoveEventHandler(eventIDSelectNeon, this.OnSelectNeon);
		uiManager.RemoveEventHandler(eventIDRemoveSticker, this.OnRemoveSticker);
		uiManager.RemoveEventHandler(eventIDSelectWingAero, this.OnSelectWingAero);
	}
}
