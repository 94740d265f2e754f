/*
 * Keeps the out-game settings in GARRIREXRacing.service.playerPrefs as ints under fixed string
 * keys. These settings include the sort key and order for each list screen, sound volumes,
 * notification toggles and a few one-off flags. Each property reads through an overload of
 * getPlayerPrefsValue, which returns the caller's default when the key is absent. The generic
 * overload also returns the default when the stored int is not a defined member of the enum. Every
 * setter goes through setPlayerPrefsValue, which converts the value to int and skips SetInt when
 * the stored value already matches. Nothing is cached, so each read and write goes to the service.
 */
using System;
using UnityEngine;

public class OutGamePlayerPrefs
{
	/// <summary>
	/// Public defaults for other code to read. The sort getters below pass their own literal enum
	/// values, so changing these constants alone does not change what those getters return.
	/// </summary>
	public const PlayerDataScript.GarageCarSort	defaultGarageCarSort	= PlayerDataScript.GarageCarSort.RacingPoint;
	public const PlayerDataScript.SortOrder		defaultSortOrder		= PlayerDataScript.SortOrder.Ascending;
	public const PlayerDataScript.GarageCarSort	defaultSellCarSort		= PlayerDataScript.GarageCarSort.GotDate;
	public const PlayerDataScript.GarageCarSort	defaultBuyCarSort		= PlayerDataScript.GarageCarSort.Rarity;
	public const PlayerDataScript.PartsSort		defaultPartsSort		= PlayerDataScript.PartsSort.CorrectionValue;
	/// <summary>
	/// Shared by both soundVolumeSE and soundVolumeBGM when their key has never been written.
	/// </summary>
	private const int						defaultSoundVolume		= 100;
	/// <summary>
	/// Shared by all four notification getters, so each toggle reads as on until it is explicitly
	/// set.
	/// </summary>
	private const bool						defaultNotification		= true;
	public const RaceUIScript.DistanceUnit	defaultDistanceUnit		= RaceUIScript.DistanceUnit.Mile;

	#region Key Names

	/// <summary>
	/// These strings are the persisted identifiers. Renaming one makes every value already stored
	/// under the old name unreachable, and the getter then falls back to its default.
	/// </summary>
	private const string						keyGarageCarSort			= "GarageCarSort";
	private const string						keyGarageCarSortOrder		= "GarageCarSortOrder";
	private const string						keyCarBoxCarSort			= "CarBoxCarSort";
	private const string						keyCarBoxCarSortOrder		= "CarBoxCarSortOrder";
	private const string						keyCarBoxSwapCarBoxSort	= "CarSwapCarBoxSort";
	private const string						keyCarBoxSwapCarBoxSortOrder	= "CarSwapCarBoxSortOrder";
	private const string						keyCarBoxSwapGarageSort	= "CarSwapGarageSort";
	private const string						keyCarBoxSwapGarageSortOrder	= "CarSwapGarageSortOrder";
	/// <summary>
	/// The current parts-sort settings live under the keys ending in "2". The unsuffixed keys
	/// marked obsolete are never read, and CleaanUpObsoleteKeys deletes them.
	/// </summary>
	private const string						keySlotPartsSort			= "SlotPartsSort2";
	private const string						keySlotPartsSortObsolete	= "SlotPartsSort";	// obsolete
	private const string						keySlotPartsSortOrder		= "SlotPartsSortOrder";
	private const string						keyBaseCategory				= "BaseCategory";
	private const string						keyBasePartsSort			= "BasePartsSort2";
	private const string						keyBasePartsSortObsolete	= "BasePartsSort";	// obsolete
	private const string						keyBasePartsSortOrder		= "BasePartsSortOrder";
	private const string						keyMaterialPartsSort		= "MaterialPartsSort2";
	private const string						keyMaterialPartsSortObsolete	= "MaterialPartsSort";	// obsolete
	private const string						keyMaterialPartsSortOrder	= "MaterialPartsSortOrder";
	private const string						keyGradeUpCarSort			= "GradeUpCarSort";
	private const string						keyGradeUpCarSortOrder		= "GradeUpCarSortOrder";
	private const string						keySellCarSort				= "SellCarSort";
	private const string						keySellCarSortOrder			= "SellCarSortOrder";
	private const string						keyBuyCarSort				= "BuyCarSort";
	private const string						keyBuyCarSortOrder			= "BuyCarSortOrder";
	private const string						keySellPartsSort			= "SellPartsSort2";
	private const string						keySellPartsSortObsolute	= "SellPartsSort";	// obsolute
	private const string						keySellPartsSortOrder		= "SellPartsSortOrder";
	private const string						keyPartsListCategory		= "PartsListCategory";
	private const string						keyPartsListSort			= "PartsListSort";
	private const string						keyPartsListSortOrder		= "PartsListSortOrder";
	private const string						keyBattleCarSort			= "BattleCarSort";
	private const string						keyBattleCarSortOrder		= "BattleCarSortOrder";
	private const string						keyKnowledgeFlags			= "KnowledgeFlags";
	private const string						keyRankingAccess			= "RankingAccess";
	private const string						keySoundVolumeSE			= "SoundVolumeSE";
	private const string						keySoundVolumeBGM			= "SoundVolumeBGM";
	private const string						keyNotificationGasoline		= "NotificationGasoline";
	private const string						keyNotificationLogin		= "NotificationLogin";
	private const string						keyNotificationBossBattle	= "NotificationBossBattle";
	private const string						keyNotificationPush			= "NotificationPush";
	private const string						keyDistanceUnit				= "DistanceUnit";
	/// <summary>
	/// Unlike the other keys, these three start with a lowercase letter. The exact case matters,
	/// because the store treats the key as an exact string.
	/// </summary>
	private const string						keyAcceptedTermsOfService	= "acceptedTOS";
	private const string						keyNeedInitialDownload		= "needInitialDownload";
	private const string						keyGoogleServiceSignout		= "GoogleServiceSignout";
	
	#endregion
	
	#region Static Properties
	
	/// <summary>
	/// Each screen has a sort-key property and a matching sort-order property. The getter uses the
	/// generic overload, so a stored int that is not a GarageCarSort member reads as RacingPoint,
	/// just like a missing key.
	/// </summary>
	public static PlayerDataScript.GarageCarSort	garageCarSort {
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyGarageCarSort, PlayerDataScript.GarageCarSort.RacingPoint); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyGarageCarSort, value); }
	}
	
	public static PlayerDataScript.SortOrder	garageCarSortOrder {
		// The sort-order getters in this region default to Descending.
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyGarageCarSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyGarageCarSortOrder, value); }
	}
	
	public static PlayerDataScript.GarageCarSort	carboxCarSort {
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyCarBoxCarSort, PlayerDataScript.GarageCarSort.RacingPoint); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyCarBoxCarSort, value); }
	}
	
	public static PlayerDataScript.SortOrder	carboxCarSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyCarBoxCarSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyCarBoxCarSortOrder, value); }
	}
	
	public static PlayerDataScript.GarageCarSort	carboxSwapCarBoxSort {
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyCarBoxSwapCarBoxSort, PlayerDataScript.GarageCarSort.RacingPoint); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyCarBoxSwapCarBoxSort, value); }
	}
	
	public static PlayerDataScript.SortOrder	carboxSwapCarBoxSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyCarBoxSwapCarBoxSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyCarBoxSwapCarBoxSortOrder, value); }
	}
	
	public static PlayerDataScript.GarageCarSort	carboxSwapGarageSort {
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyCarBoxSwapGarageSort, PlayerDataScript.GarageCarSort.RacingPoint); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyCarBoxSwapGarageSort, value); }
	}
	
	public static PlayerDataScript.SortOrder	carboxSwapGarageSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyCarBoxSwapGarageSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyCarBoxSwapGarageSortOrder, value); }
	}

	public static PlayerDataScript.PartsSort		slotPartsSort {
		get { return getPlayerPrefsValue<PlayerDataScript.PartsSort>(keySlotPartsSort, PlayerDataScript.PartsSort.CorrectionValue); }
		set { setPlayerPrefsValue<PlayerDataScript.PartsSort>(keySlotPartsSort, value); }
	}

	public static PlayerDataScript.SortOrder		slotPartsSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keySlotPartsSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keySlotPartsSortOrder, value); }
	}

	/// <summary>
	/// Reads as All when the key is absent or holds a value that PartsPowerUpCategory does not
	/// define.
	/// </summary>
	public static PlayerDataScript.PartsPowerUpCategory	baseCategory {
		get { return getPlayerPrefsValue<PlayerDataScript.PartsPowerUpCategory>(keyBaseCategory, PlayerDataScript.PartsPowerUpCategory.All); }
		set { setPlayerPrefsValue<PlayerDataScript.PartsPowerUpCategory>(keyBaseCategory, value); }
	}
	
	public static PlayerDataScript.PartsSort		basePartsSort {
		get { return getPlayerPrefsValue<PlayerDataScript.PartsSort>(keyBasePartsSort, PlayerDataScript.PartsSort.CorrectionValue); }
		set { setPlayerPrefsValue<PlayerDataScript.PartsSort>(keyBasePartsSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		basePartsSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyBasePartsSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyBasePartsSortOrder, value); }
	}
	
	public static PlayerDataScript.PartsSort		materialPartsSort {
		get { return getPlayerPrefsValue<PlayerDataScript.PartsSort>(keyMaterialPartsSort, PlayerDataScript.PartsSort.CorrectionValue); }
		set { setPlayerPrefsValue<PlayerDataScript.PartsSort>(keyMaterialPartsSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		materialPartsSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyMaterialPartsSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyMaterialPartsSortOrder, value); }
	}
	
	public static PlayerDataScript.GarageCarSort	gradeUpCarSort {
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyGradeUpCarSort, PlayerDataScript.GarageCarSort.RacingPoint); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyGradeUpCarSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		gradeUpCarSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyGradeUpCarSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyGradeUpCarSortOrder, value); }
	}
	
	public static PlayerDataScript.GarageCarSort	sellCarSort {
		// The sell-car screen defaults to GotDate instead of RacingPoint.
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keySellCarSort, PlayerDataScript.GarageCarSort.GotDate); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keySellCarSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		sellCarSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keySellCarSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keySellCarSortOrder, value); }
	}

	public static PlayerDataScript.GarageCarSort	buyCarSort {
		// The buy-car screen defaults to Rarity.
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyBuyCarSort, PlayerDataScript.GarageCarSort.Rarity); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyBuyCarSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		buyCarSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyBuyCarSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyBuyCarSortOrder, value); }
	}
	
	public static PlayerDataScript.PartsSort		sellPartsSort {
		get { return getPlayerPrefsValue<PlayerDataScript.PartsSort>(keySellPartsSort, PlayerDataScript.PartsSort.CorrectionValue); }
		set { setPlayerPrefsValue<PlayerDataScript.PartsSort>(keySellPartsSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		sellPartsSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keySellPartsSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keySellPartsSortOrder, value); }
	}
	
	public static PlayerDataScript.PartsPowerUpCategory	partsListCategory {
		get { return getPlayerPrefsValue<PlayerDataScript.PartsPowerUpCategory>(keyPartsListCategory, PlayerDataScript.PartsPowerUpCategory.All); }
		set { setPlayerPrefsValue<PlayerDataScript.PartsPowerUpCategory>(keyPartsListCategory, value); }
	}
	
	public static PlayerDataScript.PartsSort		partsListSort {
		get { return getPlayerPrefsValue<PlayerDataScript.PartsSort>(keyPartsListSort, PlayerDataScript.PartsSort.CorrectionValue); }
		set { setPlayerPrefsValue<PlayerDataScript.PartsSort>(keyPartsListSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		partsListSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyPartsListSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyPartsListSortOrder, value); }
	}
	
	public static PlayerDataScript.GarageCarSort	battleCarSort {
		get { return getPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyBattleCarSort, PlayerDataScript.GarageCarSort.RacingPoint); }
		set { setPlayerPrefsValue<PlayerDataScript.GarageCarSort>(keyBattleCarSort, value); }
	}
	
	public static PlayerDataScript.SortOrder		battleCarSortOrder {
		get { return getPlayerPrefsValue<PlayerDataScript.SortOrder>(keyBattleCarSortOrder, PlayerDataScript.SortOrder.Descending); }
		set { setPlayerPrefsValue<PlayerDataScript.SortOrder>(keyBattleCarSortOrder, value); }
	}
	
	/// <summary>
	/// Read and written as an int, so bits above bit 30 are stored as a negative int; a negative
	/// value reads back as the same uint bit pattern.
	/// </summary>
	public static uint							knowledgeFlags {
		get { return getPlayerPrefsValue(keyKnowledgeFlags, 0u); }
		// Casting first keeps Convert.ToInt32 in setPlayerPrefsValue from overflowing on values
		// above int.MaxValue. For example, 0x80000000 is stored as -2147483648 and reads back as
		// 2147483648u.
		set { setPlayerPrefsValue(keyKnowledgeFlags, unchecked((int)value)); }
	}
	
	/// <summary>
	/// Goes through the bool overload on reads; Convert.ToInt32 in the setter stores true as 1 and
	/// false as 0.
	/// </summary>
	public static bool							rankingAccess {
		get { return getPlayerPrefsValue(keyRankingAccess, false); }
		set { setPlayerPrefsValue(keyRankingAccess, value); }
	}
	
	/// <summary>
	/// The int overload returns the stored number as-is, with no range check, so any int written
	/// here is handed to the sound setup unchanged.
	/// </summary>
	public static int							soundVolumeSE {
		get { return getPlayerPrefsValue(keySoundVolumeSE, defaultSoundVolume); }
		set { setPlayerPrefsValue(keySoundVolumeSE, value); }
	}
	
	public static int							soundVolumeBGM {
		get { return getPlayerPrefsValue(keySoundVolumeBGM, defaultSoundVolume); }
		set { setPlayerPrefsValue(keySoundVolumeBGM, value); }
	}
	
	public static bool							notificationGasoline {
		get { return getPlayerPrefsValue(keyNotificationGasoline, defaultNotification); }
		set { setPlayerPrefsValue(keyNotificationGasoline, value); }
	}
	
	public static bool							notificationLogin {
		get { return getPlayerPrefsValue(keyNotificationLogin, defaultNotification); }
		set { setPlayerPrefsValue(keyNotificationLogin, value); }
	}
	
	public static bool							notificationBossBattle {
		get { return getPlayerPrefsValue(keyNotificationBossBattle, defaultNotification); }
		set { setPlayerPrefsValue(keyNotificationBossBattle, value); }
	}
	
	public static bool							notificationPush {
		get { return getPlayerPrefsValue(keyNotificationPush, defaultNotification); }
		set { setPlayerPrefsValue(keyNotificationPush, value); }
	}
	
	/// <summary>
	/// Tells "never set" apart from "set to true", which the notificationPush getter cannot do
	/// because it returns true in both cases.
	/// </summary>
	public static bool							hasNotificationPush( ) {
		return hasPlayerPrefs(keyNotificationPush);
	}
	
	public static RaceUIScript.DistanceUnit		distanceUnit {
		// Resolves to the generic overload because DistanceUnit is an enum, so undefined stored
		// values fall back to Mile.
		get { return getPlayerPrefsValue(keyDistanceUnit, defaultDistanceUnit); }
		set { setPlayerPrefsValue(keyDistanceUnit, value); }
	}
	
	public static bool acceptedTermsOfService {
		get { return getPlayerPrefsValue(keyAcceptedTermsOfService, false); }
		set { setPlayerPrefsValue(keyAcceptedTermsOfService, value); }
	}
	
	public static bool needInitialDownload {
		// Reads true until something writes false, so a fresh install or cleared store reports
		// that the download is needed.
		get { return getPlayerPrefsValue(keyNeedInitialDownload, true); }
		set { setPlayerPrefsValue(keyNeedInitialDownload, value); }
	}
	
	public static bool googleServiceSignout {
		get { return getPlayerPrefsValue(keyGoogleServiceSignout, false); }
		set { setPlayerPrefsValue(keyGoogleServiceSignout, value); }
	}

	#endregion
	
	#region Static Public Methods
	
	/// <summary>
	/// Removes the keys of the older unsuffixed parts-sort names. The current values under the "2"
	/// keys are left alone.
	/// </summary>
	public static	void	CleaanUpObsoleteKeys( )
	{
		PlayerPrefsService	service = GARRIREXRacing.service.playerPrefs;
		
		service.DeleteKey(keySlotPartsSortObsolete);
		service.DeleteKey(keyBasePartsSortObsolete);
		service.DeleteKey(keyMaterialPartsSortObsolete);
		service.DeleteKey(keySellPartsSortObsolute);
		service.DeleteKey(keySellPartsSortObsolute);
	}
	
	#endregion
	
	#region Static Private Methods
	
	/// <summary>
	/// Only enum types work here, because Enum.IsDefined throws ArgumentException for a non-enum T.
	/// Calls with int, uint or bool defaults bind to the non-generic overloads below, since C#
	/// prefers a non-generic method when signatures tie. For example, a stored 99 that T does not
	/// define returns defaultValue.
	/// </summary>
	private	static	T	getPlayerPrefsValue< T >( string key, T defaultValue )
	{
		PlayerPrefsService	service = GARRIREXRacing.service.playerPrefs;
		
		if( service.HasKey(key) ) {
			int	val = service.GetInt(key);
			if( Enum.IsDefined(typeof(T), val) ) {
				return	(T)Enum.ToObject(typeof(T), val);
			}
		}
		return	defaultValue;
	}
	
	/// <summary>
	/// No validation: any stored int is returned, including negatives.
	/// </summary>
	private	static	int	getPlayerPrefsValue( string key, int defaultValue )
	{
		PlayerPrefsService	service = GARRIREXRacing.service.playerPrefs;
		
		if( service.HasKey(key) ) {
			return	service.GetInt(key);
		}
		return	defaultValue;
	}
	
	private	static	uint	getPlayerPrefsValue( string key, uint defaultValue )
	{
		PlayerPrefsService	service = GARRIREXRacing.service.playerPrefs;
		
		if( service.HasKey(key) ) {
			int	val = service.GetInt(key);
			// Reinterprets the bits instead of range-checking, so -1 becomes 4294967295.
			return	unchecked((uint)val);
		}
		return	defaultValue;
	}
			
	private	static	bool	getPlayerPrefsValue( string key, bool defaultValue )
	{
		PlayerPrefsService	service = GARRIREXRacing.service.playerPrefs;
		
		if( service.HasKey(key) ) {
			int	val = service.GetInt(key);
			// Convert.ToBoolean treats every non-zero int as true, so a stored 2 also reads as
			// true.
			return	Convert.ToBoolean(val);
		}
		return	defaultValue;
	}
	

	private	static	void setPlayerPrefsValue<T>( string key, T val )
	{
		// An enum gives its underlying number, a bool gives 1 or 0, and an int passes through. A
		// uint above int.MaxValue would throw OverflowException here.
		int	intValue = Convert.ToInt32(val);

		PlayerPrefsService	service = GARRIREXRacing.service.playerPrefs;

		// An unchanged value makes no SetInt call at all.
		if( service.HasKey(key) && service.GetInt(key) == intValue ) {
			return;
		}
		GARRIREXRacing.service.playerPrefs.SetInt(key, intValue);
	}
		
	private	static	bool	hasPlayerPrefs( string key )
	{
		PlayerPrefsService	service = GARRIREXRacing.service.playerPrefs;
		return	service.HasKey(key);
	}
	
	#endregion
}
