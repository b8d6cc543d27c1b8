/*
 * Downloads a zip of JSON game data, stores it under the persistent data path and parses each
 * section into fields of a lazily created singleton MonoBehaviour that survives scene loads.
 * Static getters expose those fields. Callers should wait for DataLoaded, because some getters
 * return null before loading ends while others return new default objects. The first getter call
 * creates the instance and so starts loading, and LoadData restarts it. The class also reads and
 * writes JSON through Resources, PlayerPrefs or a string map, and maps fly and item keys to prefab
 * paths and sprite names.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Engine;
using UnityEngine;
using Debug = NDF.Debug;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace BriraVel
{
	public class DataManager : MonoBehaviour
	{
		public const string Version = "1.2.4";

		/// <summary>
		/// Initial value of DataUrl.
		/// </summary>
		private const string data_url = "https://briravel-static.example/1-2-4.zip";

		/// <summary>
		/// Where LoadDataRoutine downloads the data archive from; the host and tests point it at
		/// the zip the build makes from data/.
		/// </summary>
		public static string DataUrl = data_url;

		/// <summary>
		/// The single live manager, set by Awake or GetInstance and cleared by Destroy.
		/// </summary>
		private static DataManager _instance;

		/// <summary>
		/// The current or last download, read by GetProgressDownloading.
		/// </summary>
		private static WWW __wwwData;

		protected BeeData 							BeeData;
		protected BattleSettings 					BattleSettings;
		protected LoadableSettings 					LoadableSettings;
		protected AchievementData[] 				AchievementData;

		protected WeeklyChallengeData				WeeklyChallengeData;
		protected InGameShopItemsData 				InGameShopItemsData;
		protected Dictionary<string, FlyData> 		FlyData;
		protected Dictionary<string, LevelData> 	LevelData;
		protected Dictionary<UsableItemType, ItemData> ItemDataMap;
		protected Dictionary<WeaponType, WeaponData[]>	WeaponDataMap;

		/// <summary>
		/// AddComponent runs Awake right away, which registers the instance and calls LoadData.
		/// Creating the manager here therefore also starts the download, and LoadData's own
		/// GetInstance call finds the instance already set.
		/// </summary>
		private static DataManager GetInstance()
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("_DataManager");
				_instance = go.AddComponent<DataManager>();
				GameObject.DontDestroyOnLoad(go);
			}

			return _instance;
		}

		/// <summary>
		/// Clears the static references, so the next getter builds a new manager and downloads
		/// everything again.
		/// </summary>
		public static void Destroy()
		{
			if (_instance != null)
			{
				GameObject.Destroy(_instance.gameObject);
				_instance = null;
				__wwwData = null;
			}
		}

		/// <summary>
		/// True only when the nine fields below are all non-null. InGameShopItemsData is not part
		/// of this check, and its getter falls back to an empty object instead.
		/// </summary>
		public static bool DataLoaded
		{
			get
			{
				return _instance != null &&
					   _instance.AchievementData != null		&&
					   _instance.BattleSettings != null			&&
					   _instance.BeeData != null				&&
					   _instance.FlyData != null				&&
					   _instance.ItemDataMap != null			&&
					   _instance.LevelData != null				&&
					   _instance.LoadableSettings != null		&&
					   _instance.WeaponDataMap != null			&&
					   _instance.WeeklyChallengeData != null;
			}
		}

		/// <summary>
		/// Reports 1 when there is no download or it failed, and otherwise the WWW progress from 0
		/// to 1.
		/// </summary>
		public static float GetProgressDownloading
		{
			get
			{
				return (__wwwData == null || !string.IsNullOrEmpty(__wwwData.error)) ? 1.0f : __wwwData.progress;
			}
		}

		/// <summary>
		/// Set only by LoadDataRoutine: 0 at the start of each attempt, -1 after a failed download,
		/// rising steps while sections parse, and 1 once every section is read.
		/// </summary>
		public static float LoadingProgress { get; private set; }

		/// <summary>
		/// This getter and the others using ?? never return null. Getters without ?? return null
		/// until their section has parsed.
		/// </summary>
		public static LoadableSettings GetSettings()
		{
			return GetInstance().LoadableSettings ?? new LoadableSettings();
		}

		public static BattleSettings GetBattleSettings()
		{
			return GetInstance().BattleSettings ?? new BattleSettings();
		}

		public static BeeData GetBeeData()
		{
			return GetInstance().BeeData;
		}

		public static AchievementData[] GetAchievementsData()
		{
			return GetInstance().AchievementData;
		}

		public static Dictionary<string, FlyData> GetFlyData()
		{
			return GetInstance().FlyData;
		}

		public static WeeklyChallengeData GetWeeklyChallengeData()
		{
			return GetInstance().WeeklyChallengeData ?? new WeeklyChallengeData();
		}

		public static Dictionary<WeaponType, WeaponData[]> GetWeaponData()
		{
			return GetInstance().WeaponDataMap;
		}

		public static Dictionary<UsableItemType, ItemData> GetItemData()
		{
			return GetInstance().ItemDataMap;
		}

		public static Dictionary<string, LevelData> GetLevelData()
		{
			return GetInstance().LevelData;
		}

		public static InGameShopItemsData GetInGameShopItemsData()
		{
			return GetInstance().InGameShopItemsData ?? new InGameShopItemsData();
		}

		/// <summary>
		/// Keeps the first instance alive across scenes and destroys any later duplicate before it
		/// can start a second load.
		/// </summary>
		private void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
				GameObject.DontDestroyOnLoad(this);
			}
			else if (_instance != this)
			{
				DestroyImmediate(gameObject);
				return;
			}

			LoadData();
		}

		/// <summary>
		/// StopAllCoroutines ensures only one load runs, so calling this mid-load restarts from the
		/// download.
		/// </summary>
		public static void LoadData()
		{
			DataManager inst = GetInstance();
			inst.StopAllCoroutines();
			inst.StartCoroutine(inst.LoadDataRoutine());
		}

		/// <summary>
		/// Coroutine that downloads the data archive and parses every section, repeating the whole
		/// download and parse until one pass reaches its end and DataLoaded is true. A failed
		/// section waits 5 seconds and restarts from the download, so earlier fields may hold data
		/// from the previous attempt.
		/// </summary>
		private IEnumerator LoadDataRoutine()
		{
			// Deletes Unity's cached asset bundles before any download is made.
			Caching.CleanCache();

			do
			{
				LoadingProgress = 0;

				__wwwData = new WWW(DataUrl);
				// Suspends the coroutine until the download finishes or fails.
				yield return __wwwData;

				// An error or an empty body sets progress to -1, which keeps the loop condition
				// true, so the download is tried again after five seconds.
				if (__wwwData.error != null || __wwwData.size == 0)
				{
					LoadingProgress = -1;

					yield return new WaitForSeconds(5);
				}
				else
				{
					// Any older data.zip is replaced first; lzip reads entries from this file path
					// rather than from memory.
					string file = Application.persistentDataPath + "/data.zip";
					if (File.Exists(file))
					{
						File.Delete(file);
					}
					using (FileStream fs = new FileStream(file, FileMode.Create))
					{
						fs.Write(__wwwData.bytes, 0, __wwwData.size);
					}

					// One buffer is passed by ref to every entry read in this pass.
					byte[] buffer = new byte[0];

					// Languages are registered first. Each language's text comes from the zip
					// entry named in its DataFilePath, and an unreadable entry gives an empty
					// string.
					LanguageData[] languageData = ParseObjectFromZip<LanguageData[]>(file, "Localization/LanguageData.json", ref buffer);

					foreach (LanguageData language in languageData)
					{
						Localizator.AddLanguage(language, ParseStringFromZip(file, language.DataFilePath, ref buffer));
					}

					// This step repeats for each later section: a null result logs an error, waits
					// five seconds and hits continue. In a do-while, continue jumps to the loop
					// test, which is still true because LoadingProgress is below 1, so the whole
					// download restarts.
					AchievementData = ParseObjectFromZip<AchievementData[]>(file, "Achievements.json", ref buffer);
					if (AchievementData == null)
					{
						Debug.LogError("Achievement Data couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						// Yielding between sections spreads the parsing over several frames.
						yield return 0;
					}

					LoadingProgress = 0.05f;

					BeeData = ParseObjectFromZip<BeeData>(file, "Bees.json", ref buffer);
					if (BeeData == null)
					{
						Debug.LogError("BeeData couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						yield return 0;
					}

					LoadingProgress = 0.1f;

					FlyData = ParseObjectFromZip<Dictionary<string, FlyData>>(file, "Flies.json", ref buffer);
					if (FlyData == null)
					{
						Debug.LogError("FlyData couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						yield return 0;
					}

					LoadingProgress = 0.5f;

					ItemDataMap = ParseObjectFromZip<Dictionary<UsableItemType, ItemData>>(file, "Items.json", ref buffer);
					if (ItemDataMap == null)
					{
						Debug.LogError("ItemDataMap couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						yield return 0;
					}

					LoadingProgress = 0.55f;

					BattleSettings = ParseObjectFromZip<BattleSettings>(file, "BattleSettings.json", ref buffer);
					if (BattleSettings == null)
					{
						Debug.LogError("BattleSettings couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						yield return 0;
					}

					LoadingProgress = 0.6f;

					WeeklyChallengeData = ParseObjectFromZip<WeeklyChallengeData>(file, "WeeklyChallenge.json", ref buffer);
					if (WeeklyChallengeData == null)
					{
						Debug.LogError("WeeklyChallengeData couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						yield return 0;
					}

					LoadingProgress = 0.65f;

					LoadableSettings = ParseObjectFromZip<LoadableSettings>(file, "LoadableSettings.json", ref buffer);
					if (LoadableSettings == null)
					{
						Debug.LogError("LoadableSettings couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						yield return 0;
					}

					LoadingProgress = 0.65f;

					InGameShopItemsData = ParseObjectFromZip<InGameShopItemsData>(file, "InGameShopItems.json", ref buffer);
					if (InGameShopItemsData == null)
					{
						Debug.LogError("InGameShopItemsData couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}
					else
					{
						yield return 0;
					}

					LoadingProgress = 0.68f;

					// Each weapon category comes from its own file under Weapons/, and a missing
					// or unreadable file leaves that value null.
					WeaponDataMap = new Dictionary<WeaponType, WeaponData[]>
					{
						{ WeaponType.MELEE,			ParseObjectFromZip<WeaponData[]>(file, "Weapons/Melee.json", ref buffer) },
						{ WeaponType.AUTOMATIC,		ParseObjectFromZip<WeaponData[]>(file, "Weapons/Automatic.json", ref buffer) },
						{ WeaponType.EXPLOSIVE,		ParseObjectFromZip<WeaponData[]>(file, "Weapons/Explosive.json", ref buffer) },
						{ WeaponType.PENETRATING,	ParseObjectFromZip<WeaponData[]>(file, "Weapons/Penetrating.json", ref buffer) }
					};

					if (Utility.IsNull(WeaponDataMap, WeaponDataMap[WeaponType.MELEE], WeaponDataMap[WeaponType.AUTOMATIC], WeaponDataMap[WeaponType.EXPLOSIVE], WeaponDataMap[WeaponType.PENETRATING]))
					{
						Debug.LogError("WeaponData couldn't parse");
						yield return new WaitForSeconds(5f);
						continue;
					}

					LoadingProgress = 0.8f;

					yield return 0;

					// A new dictionary on every pass keeps names from an earlier attempt from
					// colliding with Add, which throws on a duplicate key.
					LevelData = new Dictionary<string, LevelData>();

					// Every entry under Levels/ is parsed and checked with EnsureDataCorrectness.
					// It is then stored under its file name without folder or extension.
					IterateFilesFromZip(file, "Levels/", delegate(string path, string name){
						LevelData levelData = ParseObjectFromZip<LevelData>(file, path, ref buffer);
						levelData.EnsureDataCorrectness();

						LevelData.Add(name, levelData);
					});

					// Reaching 1 here, with DataLoaded true, is the only way the loop ends.
					LoadingProgress = 1;
				}

				// Waits one frame before the loop test.
				yield return 0;
			}
			while (!DataLoaded || LoadingProgress < 1);
		}

		/// <summary>
		/// Returns the entry's text decoded as UTF-8, or an empty string when lzip cannot read it.
		/// </summary>
		private static string ParseStringFromZip(string zip, string entry, ref byte[] buffer)
		{
			lzip.getFileInfo(zip, Application.persistentDataPath, null);

			return lzip.entry2Buffer(zip, entry, ref buffer, null) ? Encoding.UTF8.GetString(buffer) : string.Empty;
		}

		/// <summary>
		/// getFileInfo fills lzip.ninfo with the archive's entry names, which the loop then scans.
		/// Example: with prefix "Levels/" (7 characters), the entry "Levels/1-3.json" (15
		/// characters, extension 5) gives Substring(7, 3), which is "1-3". Deeper entries keep
		/// their subfolder in the name.
		/// </summary>
		private static void IterateFilesFromZip(string zip, string prefix, Action<string, string> handleEntry)
		{
			lzip.getFileInfo(zip, Application.persistentDataPath, null);

			int prefixLenght = prefix.Length;

			for (int i = 0; i < lzip.ninfo.Count; i ++)
			{
				string entry = lzip.ninfo[i];
				if (!entry.StartsWith(prefix))
				{
					continue;
				}

				int extensionLength = Path.GetExtension(entry).Length;

				string name = lzip.ninfo[i].Substring(prefixLenght, entry.Length - prefixLenght - extensionLength);

				handleEntry(entry, name);
			}
		}

		/// <summary>
		/// Returns default(T), which is null for the classes loaded here, when the entry cannot be
		/// read. JSON text "null" also gives null, which LoadDataRoutine treats as a failed
		/// section.
		/// </summary>
		private static T ParseObjectFromZip<T>(string zip, string entry, ref byte[] buffer)
		{
			if (lzip.entry2Buffer(zip, entry, ref buffer, null))
			{
				string json = Encoding.UTF8.GetString(buffer);

				return JsonConvert.DeserializeObject<T>(json);
			}

			return default(T);
		}

		/// <summary>
		/// Reads a TextAsset from Resources, and returns default(T) when the path does not exist.
		/// </summary>
		public static T LoadJsonFileToObject<T>(string resourcePath)
		{
			UnityEngine.Object textAsset = Resources.Load(resourcePath);
			return (textAsset == null) ? default(T) : JsonConvert.DeserializeObject<T>((textAsset as TextAsset).text);
		}

		/// <summary>
		/// A missing key reads as an empty string, so LoadJson returns a new T.
		/// </summary>
		public static T LoadJsonPrefsToObject<T>(string prefsKey) where T : new()
		{
			string str = PlayerPrefs.GetString(prefsKey, string.Empty);
			return LoadJson<T>(str);
		}

		/// <summary>
		/// A missing key yields a new T for class types instead of null.
		/// </summary>
		public static T LoadJsonFromDictToObject<T>(Dictionary<string, string> dict, string key) where T : new()
		{
			string str = null;

			if (!dict.TryGetValue(key, out str))
			{
				return default(T) ?? new T();
			}

			return LoadJson<T>(str);
		}

		/// <summary>
		/// For class types the result is never null: null or empty input, or JSON that deserializes
		/// to null, all give a new T.
		/// </summary>
		private static T LoadJson<T>(string json) where T : new()
		{
			if (string.IsNullOrEmpty(json))
			{
				return default(T) ?? new T();
			}

			T value = JsonConvert.DeserializeObject<T>(json);
			return value ?? (default(T) ?? new T());
		}

		/// <summary>
		/// Enums are written as names, and null or default-valued members are left out, so
		/// reloading relies on the type's own field defaults. The JSON is stored and saved to
		/// PlayerPrefs at once. It is also sent online only when requested and the player is
		/// authenticated. The method returns the JSON, or an empty string without writing anything
		/// when obj is null.
		/// </summary>
		public static string SaveObject<T>(T obj, string dataKey, bool saveToOnline = false) where T : new()
		{
			if (obj == null)
			{
				return string.Empty;
			}

			JsonSerializerSettings settings = new JsonSerializerSettings {
				Converters = new List<JsonConverter>{ new StringEnumConverter() },
				DefaultValueHandling = DefaultValueHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				NullValueHandling = NullValueHandling.Ignore
			};

			string data = JsonConvert.SerializeObject(obj, Formatting.None, settings);
			
			PlayerPrefs.SetString(dataKey, data);
			PlayerPrefs.Save();

			if (saveToOnline)
			{
				if (IQLogic.GetInstance().IQF.authenticationModel.Authenticated)
				{
					IQLogic.GetInstance().IQF.dataController.SaveData(dataKey, data);
				}
			}

			return data;
		}

		/// <summary>
		/// Unknown fly types fall back to the soldier prefab.
		/// </summary>
		public static string GetBattleFlyPrefab(string flyType)
		{
			switch (flyType)
			{
				case "fly_bomber":		return "Enemies/FlyBomber";
				case "fly_boom":		return "Enemies/FlyBoom";
				case "fly_cyborg":		return "Enemies/FlyCyborg";
				case "fly_colonel":		return "Enemies/FlyColonel";
				case "fly_diver":		return "Enemies/FlyDiver";
				case "fly_gas":			return "Enemies/FlyGas";
				case "fly_mad":			return "Enemies/FlyMad";
				case "fly_marine":		return "Enemies/FlyMarine";
				case "fly_mariner":		return "Enemies/FlyMariner";
				case "fly_messy":		return "Enemies/FlyMessy";
				case "fly_missile":		return "Enemies/FlyMissile";
				case "fly_monster":		return "Enemies/FlyMonster";
				case "fly_officer":		return "Enemies/FlyOfficer";
				case "fly_parasite":	return "Enemies/FlyParasite";
				case "fly_red":			return "Enemies/FlyRed";
				case "fly_sergeant":	return "Enemies/FlySergeant";
				case "fly_shark":		return "Enemies/FlyShark";
				case "fly_siren":		return "Enemies/FlySiren";
				case "fly_soldier":		return "Enemies/FlySoldier";
				case "fly_speeder":		return "Enemies/FlySpeeder";
				case "fly_sucker":		return "Enemies/FlySucker";
				case "fly_weed":		return "Enemies/FlyWeed";
				case "fly_ricochet":	return "Enemies/FlyRicochet";		
				default:				return "Enemies/FlySoldier";
			}
		}

		/// <summary>
		/// Unknown fly types fall back to the soldier sprite.
		/// </summary>
		public static string GetFlySpriteName(string flyType)
		{
			switch (flyType)
			{
				case "fly_bomber":		return "bomber_fly";
				case "fly_boom":		return "boom_fly";
				case "fly_cyborg":		return "cyborg_fly";
				case "fly_colonel":		return "colonel_fly";
				case "fly_diver":		return "diver_fly";
				case "fly_gas":			return "gas_fly";
				case "fly_mad":			return "mad_fly";
				case "fly_marine":		return "marine_fly";
				case "fly_mariner":		return "mariner_fly";
				case "fly_messy":		return "messy_fly";
				case "fly_missile":		return "missile_fly";
				case "fly_monster":		return "monster_fly";
				case "fly_officer":		return "officer_fly";
				case "fly_parasite":	return "parasite_fly";
				case "fly_red":			return "red_fly";
				case "fly_sergeant":	return "sergeant_fly";
				case "fly_shark":		return "shark_fly";
				case "fly_siren":		return "siren_fly";
				case "fly_soldier":		return "soldier_fly";
				case "fly_speeder":		return "speeder_fly";
				case "fly_sucker":		return "sucker_fly";
				case "fly_weed":		return "weed_fly";
				case "fly_ricochet":	return "ricochet_fly";					
				default:				return "soldier_fly";
			}
		}

		/// <summary>
		/// Unknown item types fall back to the honey loot prefab.
		/// </summary>
		public static string GetBattleItemPrefab(string itemType)
		{
			switch (itemType)
			{
				case "item_honey_loot":		return "Items/ItemHoneyLoot";
				case "item_health_pack":	return "Items/ItemHealthPack";
				case "item_damage_boost":	return "Items/ItemDamageBoost";
				case "item_ammo_crate":		return "Items/ItemAmmoCrate";
				case "item_bomb":			return "Items/ItemBomb";
				default:					return "Items/ItemHoneyLoot";
			}
		}

		/// <summary>
		/// The indexer throws when the type has no entry, and it fails before Items.json has
		/// loaded.
		/// </summary>
		public static ItemData GetItemData(UsableItemType type)
		{
			return GetInstance().ItemDataMap[type];
		}

		/// <summary>
		/// Known types get an "icon_" prefix when icon is true. Any other type returns the
		/// placeholder icon name whatever icon is.
		/// </summary>
		public static string GetUsableItemSpriteName(UsableItemType type, bool icon = false)
		{
			string spriteName = null;

			switch (type)
			{
				case UsableItemType.SCYTHE_WHEEL:
					spriteName = "item_scythe_wheel";
					break;

				case UsableItemType.EXPLOSIVE_BARREL:
					spriteName = "item_tnt_barrel";
					break;

				case UsableItemType.WRECKING_BALL:
					spriteName = "item_wrecking_ball";
					break;
			}

			if (spriteName != null)
			{
				return icon ? ("icon_" + spriteName) : spriteName;
			}
			else
			{
				return "icon_item_placeholder";
			}
		}

		/// <summary>
		/// Unknown types return an empty path.
		/// </summary>
		public static string GetUsableItemPrefab(UsableItemType type)
		{
			switch (type)
			{
				case UsableItemType.SCYTHE_WHEEL:			return "Items/UsableItemScythe";
				case UsableItemType.EXPLOSIVE_BARREL:		return "Items/UsableItemExplosiveBarrel";
				case UsableItemType.WRECKING_BALL:			return "Items/UsableItemWreckingBall";
				default:									return string.Empty;
			}
		}
	}
}
