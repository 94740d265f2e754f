/*
 * Translates the web controller's sound effect and music enums into SoundManager ids by using each
 * enum value as a position in a fixed table.
 */
using UnityEngine;

public class WebSoundResourceScript : MonoBehaviour
{
    /// <summary>
    /// Entries must follow the order of WebController.SE. One id appears twice, so two different SE
    /// values play the same sound.
    /// </summary>
    private static readonly SoundManager.SoundID[] soundIdSE =
		new SoundManager.SoundID[] {
			SoundManager.SoundID.SE_DECIDE,
			SoundManager.SoundID.SE_CANCEL,
			SoundManager.SoundID.SE_NEXT,
			SoundManager.SoundID.SE_CHECK,
			SoundManager.SoundID.SE_TOUCH,
			SoundManager.SoundID.SE_SELL,
			SoundManager.SoundID.SE_GARAGE_SET_ENGINE,
			SoundManager.SoundID.SE_GARAGE_SET_TRANSMIT,
			SoundManager.SoundID.SE_GARAGE_SET_TIRE,
			SoundManager.SoundID.SE_NITRO_ON_2D,
			SoundManager.SoundID.SE_GARAGE_SET_PARTS_ECU,
			SoundManager.SoundID.SE_GARAGE_SET_PARTS_FREE,
			SoundManager.SoundID.SE_MENU_OPEN,
			SoundManager.SoundID.SE_USE_ITEM,
			SoundManager.SoundID.SE_GARAGE_SET_TIRE,
			SoundManager.SoundID.SE_IGNITION_START_ENGINE,
			SoundManager.SoundID.SE_ITEM_GET_NORMAL,
			SoundManager.SoundID.SE_ITEM_GET_RARE,
			SoundManager.SoundID.SE_ITEM_GET_SPECIAL_RAREL,
			SoundManager.SoundID.SE_ITEM_GET,
			SoundManager.SoundID.SE_TRUCK_DELIVERY,
			SoundManager.SoundID.SE_SCROLL_MOVE_CLICK,
			SoundManager.SoundID.JNG_RESULT_ITEM_GET,
			SoundManager.SoundID.JNG_LEVELUP,
			SoundManager.SoundID.SE_INFORMATION
		};

	private static readonly SoundManager.SoundID[] soundIdBGM =
		new SoundManager.SoundID[] {
			SoundManager.SoundID.BGM_MENU01,
			SoundManager.SoundID.BGM_MENU02,
		};

	public SoundManager.SoundID GetSoundID(WebController.SE se)
	{
		int index = (int)se;
		// Values past the end of the table give NONE instead of an error; for example, with this
		// 25-entry table any SE value of 25 or more returns NONE.
		if (index < soundIdSE.Length)
		{
			return soundIdSE[index];
		}
		else
		{
			return SoundManager.SoundID.NONE;
		}
	}

	public SoundManager.SoundID GetSoundID(WebController.BGM bgm)
	{
		// PlayBGM handles BGM.None (-1) itself by stopping the music, so that value is not looked
		// up here.
		int index = (int)bgm;
		if (index < soundIdBGM.Length)
		{
			return soundIdBGM[index];
		}
		else
		{
			return SoundManager.SoundID.NONE;
		}
	}
}
