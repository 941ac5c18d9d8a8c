/*
 * Loads game tuning tables from CSV resources into in-memory lists of plain record classes, and
 * turns JSON resources into LevelConfig objects. A single DataConfigMrg component is reached
 * through Instance, which finds one in the scene or creates one and calls Init. Init clears and
 * refills each list in a fixed order, one CSV per list, so running it again replaces the data
 * rather than appending to it. Callers then read the lists through the properties or use the
 * lookup helpers, which scan those lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// One tunnel row from config_tunnels; any column Init cannot read takes the previous tunnel's
/// value.
/// </summary>
public class TunnelParam
{
	public int Id;
	public int CoinGroup;
	public int NumHumanGroup;
	public int MinSizeHuman;
	public int MaxSizeHuman;
	public int NumVehicles;
	public int MinVehicleSize;
	public int MaxVehicleSize;
	public int NumBombGroup;
	public int MinBombSize;
	public int MaxBombSize;

	public int MaxCarRace;
	public int MaxPlaneRace;
	public int BonusRate;
}

public class ZoneParam
{
	public string	Id;
	public string	Name;
	public int		PotionRequire;
	public int		ShortJump;
	public int		MediumJump;
	public int		LongJump;
	public int		ImposibleJump;

	public int		SwitchLane;
	public int		MoveGround;

	/// <summary>
	/// Lowercases Name and turns spaces into underscores, e.g. "Dark Forest" becomes "dark_forest";
	/// other characters are kept.
	/// </summary>
	public string GetIdName()
	{
		return Name.ToLower().Replace(' ', '_');
	}
}

public class QuestInfo
{
	public int IdGroup;
	public int Id;
	public int PotionRequire;
	public int Nb01Min;
	public int Nb01Max;
	public int Nb02Max;
    public int Nb02Min;
    /// <summary>
    /// Set from the RanBg column; any nonzero number reads as true.
    /// </summary>
    public bool RanBg;
	/// <summary>
	/// Holds a QuestSetType cast to int, chosen from the TypeValue column in Init.
	/// </summary>
	public int QuestTypeValue;
	public int MaxLevel;

	public string FormatText;
}

public class MarketObjectInfo
{
	public MarketObjectType ObjectType;
	public string Name;
	public int Price;
	public int Slot;
	public int Multipack;
    public string Desc;
}

public class MarketUpgradeInfo
{
	public string Name;
	public int Price;
	public int PotionRequire;
	public string Desc;
}

public class MarketCoinInfo
{
	public MarketCoinItemType ItemType;
	public int PayValue;
	public int GainValue;
	public string Name;
	public string GainText;
	public string Desc;
}

public class LotteInfo
{
	public LottePrizeType PrizeType;
	public string Name;
	public int Ratio;
	public int Slot;
}

public class BirdInfo
{
	public int Id;
	public LottePrizeType PrizeType;
    public string Name;
	public BirdKind Kind;
	public string Tip;
	public int MaxLevel;
	/// <summary>
	/// One slot per level row in config_birds, filled in order; MaxLevel counts how many are used.
	/// </summary>
	public string[] LevelDesc = new string[3];
}

public class DataConfigMrg : MonoBehaviour
{
	/// <summary>
	/// Cached by Instance; stays null until Instance is first read.
	/// </summary>
	static DataConfigMrg s_instance;
	public List<QuestInfo>			m_questConfigs = new List<QuestInfo>();
	public List<ZoneParam>			m_zoneParams = new List<ZoneParam>();
	public List<MarketObjectInfo> 	m_marketObjectInfos = new List<MarketObjectInfo>();
	public List<MarketUpgradeInfo>	m_marketUpgradeInfos = new List<MarketUpgradeInfo>();
	public List<MarketCoinInfo>		m_marketCoinInfos = new List<MarketCoinInfo>();
	public List<LotteInfo> 			m_lotteInfos = new List<LotteInfo>();
	public List<BirdInfo> 			m_birdInfos = new List<BirdInfo>();
	public List<TunnelParam>		m_tunnelParams = new List<TunnelParam>();

	public static DataConfigMrg	Instance
	{
		get
		{
			// Init runs here only for a component this getter creates itself; one found in the
			// scene is returned without calling Init.
			if (s_instance == null)
			{
				s_instance = (DataConfigMrg)Object.FindObjectOfType(typeof(DataConfigMrg));
				if (s_instance == null)
				{
					GameObject go = new GameObject("DataConfigMrg");
					go.AddComponent<DataConfigMrg>();
					s_instance = go.GetComponent<DataConfigMrg>();
					s_instance.Init();
				}
			}
			return s_instance;
		}
	}

	public List<QuestInfo> questConfigs
	{
		get{ return m_questConfigs; }
	}

	public QuestInfo FindQuestById(int id)
	{
		// Linear scan that returns the first match, so with duplicate ids the earliest loaded
		// quest wins; null when none match.
		foreach(var q in m_questConfigs)
		{
			if (q.Id == id)
				return q;
		}
		return null;
	}
	

	public List<ZoneParam> zoneParams
	{
		get { return m_zoneParams; }
	}

	public List<MarketObjectInfo> marketObjectInfos
	{
		get{ return m_marketObjectInfos; }
	}

	public MarketObjectInfo GetMarketConsumeObject(int slot)
	{
		// Only Consume objects are matched, so a Ticket or SkipMission object sharing the slot is
		// never returned; null when nothing matches.
		foreach(var info in m_marketObjectInfos)
		{
			if (info.ObjectType == MarketObjectType.Consume && info.Slot == slot)
				return info;
		}

		return null;
	}

	

	public List<MarketUpgradeInfo> marketUpgradeInfos
	{
		get{ return m_marketUpgradeInfos; }
	}

	public List<MarketCoinInfo> marketCoinInfos
	{
		get{ return m_marketCoinInfos; }
	}

	public List<LotteInfo> lotteInfos
	{
		get{ return m_lotteInfos; }
	}

	public List<BirdInfo> birdInfos
	{
		get{ return m_birdInfos; }
	}

	public List<TunnelParam> tunnelParams
	{
		get{ return m_tunnelParams; }
	}

	public TunnelParam GetTunnelParam(int idx)
	{
		// Indexes past the end are clamped to the last tunnel, e.g. with 3 tunnels idx 7 returns
		// entry 2, so later tunnels reuse the final settings.
		if (idx >= m_tunnelParams.Count)
			return m_tunnelParams[m_tunnelParams.Count - 1];
		return m_tunnelParams[idx];
	}


	/// <summary>
	/// Each block clears its list before filling it. Every loop starts at row 1, so row 0 of a
	/// sheet is never read as data.
	/// </summary>
	public void Init()
	{
		m_questConfigs.Clear();
		CSVSheet csvFile = new CSVSheet ();
		csvFile.LoadResource ("config_quests");
		for (int i = 1; i < csvFile.NumberRow; i++) {
			string id = csvFile.GetValue (i, "Id");
			// Ids look like "MISSION_12"; Substring(8) drops the 8-character prefix and leaves
			// "12". A row without the prefix, or with a non-numeric tail, is skipped.
			if (!id.StartsWith("MISSION_"))
				continue;
			int missionId = -1;
			if (!int.TryParse(id.Substring(8), out missionId))
				missionId = -1;
			if (missionId == -1)
				continue;

			// Rows whose Status reads 0, including when 0 comes back as the fallback, are left
			// out.
			int status = csvFile.GetValueInt (i, "Status", 0);
			if (status == 0)
				continue;

			QuestInfo info = new QuestInfo ();
			info.IdGroup = csvFile.GetValueInt (i, "IdGroup", 0);
			info.Id = missionId;
			info.PotionRequire = csvFile.GetValueInt (i, "PotionRequire", -1);
			info.Nb01Min = csvFile.GetValueInt (i, "Nb01Min", 1);
			info.Nb01Max = csvFile.GetValueInt (i, "Nb01Max", 1);
			info.Nb02Min = csvFile.GetValueInt (i, "Nb02Min", -1);
			info.Nb02Max = csvFile.GetValueInt (i, "Nb02Max", -1);
			info.RanBg = csvFile.GetValueInt (i, "RanBg", 0) != 0;

			string typeValue = csvFile.GetValue (i, "TypeValue");
			// "ONE" gives a single level; "COMPARE" and every other value, blank included, give
			// three levels, with any other value falling to Random.
			if (typeValue == "ONE") {
				info.QuestTypeValue = (int)QuestSetType.One;
				info.MaxLevel = 1;
			} else if (typeValue == "COMPARE") {
				info.QuestTypeValue = (int)QuestSetType.Set;
				info.MaxLevel = 3;
			} else {
				info.QuestTypeValue = (int)QuestSetType.Random;
				info.MaxLevel = 3;
			}

			info.FormatText = csvFile.GetValue(i, "FormatText");

			m_questConfigs.Add (info);
		}

		m_zoneParams.Clear();
		CSVSheet csvFileZone = new CSVSheet ();
		csvFileZone.LoadResource ("config_zones");
		for (int i = 1; i < csvFileZone.NumberRow; i++) 
		{
			string zoneId = csvFileZone.GetValue (i, "Id");
			if (string.IsNullOrEmpty (zoneId))
				continue;
			
			ZoneParam info = new ZoneParam ();
			info.Id = zoneId;
			info.Name = csvFileZone.GetValue (i, "Name");
			info.PotionRequire = csvFileZone.GetValueInt (i, "PotionRequire", -1);
			info.ShortJump = csvFileZone.GetValueInt (i, "ShortJump", 0);
			info.MediumJump = csvFileZone.GetValueInt (i, "MediumJump", 0);
			info.LongJump = csvFileZone.GetValueInt (i, "LongJump", 0);
			info.ImposibleJump = csvFileZone.GetValueInt (i, "ImposibleJump", 0);
			info.SwitchLane = csvFileZone.GetValueInt (i, "SwitchLane", 0);
			info.MoveGround = csvFileZone.GetValueInt (i, "MoveGround", 0);

			m_zoneParams.Add (info);
		}

		m_marketObjectInfos.Clear();
		CSVSheet csvFileMarketObject = new CSVSheet ();
		csvFileMarketObject.LoadResource ("config_market_objects");
		for (int i = 1; i < csvFileMarketObject.NumberRow; i++) 
		{
			// Rows without a numeric Id get the -1 fallback and are skipped; the Id itself is not
			// stored.
			int itemId = csvFileMarketObject.GetValueInt (i, "Id", -1);
			if (itemId == -1)
				continue;
			
			string val;
			MarketObjectInfo info = new MarketObjectInfo ();

			val = csvFileMarketObject.GetValue (i, "ObjectType");
			// Any value other than "Ticket" or "Consume", blank included, becomes SkipMission.
			if (val == "Ticket")
				info.ObjectType = MarketObjectType.Ticket;
			else if (val == "Consume")
				info.ObjectType = MarketObjectType.Consume;
			else
				info.ObjectType = MarketObjectType.SkipMission;
			info.Name = csvFileMarketObject.GetValue (i, "Name");

			info.Price = csvFileMarketObject.GetValueInt (i, "Price", 0);
			info.Slot = csvFileMarketObject.GetValueInt (i, "Slot", 0);
			info.Multipack = csvFileMarketObject.GetValueInt (i, "Multipack", 0);
			info.Desc = csvFileMarketObject.GetValue (i, "Desc");

		
			m_marketObjectInfos.Add (info);
		}


		m_marketUpgradeInfos.Clear();
		CSVSheet csvFileMarketUpgrade = new CSVSheet ();
		csvFileMarketUpgrade.LoadResource ("config_market_upgrades");
		for (int i = 1; i < csvFileMarketUpgrade.NumberRow; i++) 
		{
			// The Id only decides whether the row is kept; it is not stored in the record.
			string upgradeId = csvFileMarketUpgrade.GetValue (i, "Id");
			if (string.IsNullOrEmpty (upgradeId))
				continue;

			MarketUpgradeInfo info = new MarketUpgradeInfo ();
			info.Name = csvFileMarketUpgrade.GetValue (i, "Name");
			info.Price = csvFileMarketUpgrade.GetValueInt (i, "Price", 0);
			info.PotionRequire = csvFileMarketUpgrade.GetValueInt (i, "PotionRequire", 0);
			info.Desc = csvFileMarketUpgrade.GetValue (i, "Desc");
			m_marketUpgradeInfos.Add (info);
		}

		m_marketCoinInfos.Clear();
		CSVSheet csvFileMarketCoin = new CSVSheet ();
		csvFileMarketCoin.LoadResource ("config_market_coins");
		for (int i = 1; i < csvFileMarketCoin.NumberRow; i++) 
		{
			string coinId = csvFileMarketCoin.GetValue (i, "Id");
			if (string.IsNullOrEmpty (coinId))
				continue;

			MarketCoinInfo info = new MarketCoinInfo ();
			string val = csvFileMarketCoin.GetValue (i, "ItemType");
			// Any value other than "IAP" or "Diamond" becomes Custom.
			if (val == "IAP")
				info.ItemType = MarketCoinItemType.IAP;
			else if (val == "Diamond")
				info.ItemType = MarketCoinItemType.Diamond;
			else
				info.ItemType = MarketCoinItemType.Custom;
			
			info.PayValue = csvFileMarketCoin.GetValueInt (i, "PayValue", 0);
			info.GainValue = csvFileMarketCoin.GetValueInt (i, "GainValue", 0);
			info.Name = csvFileMarketCoin.GetValue (i, "Name");
			info.GainText = csvFileMarketCoin.GetValue (i, "GainText");
			info.Desc = csvFileMarketCoin.GetValue (i, "Desc");

			m_marketCoinInfos.Add (info);
		}

		m_lotteInfos.Clear();
		CSVSheet csvFileLotte = new CSVSheet ();
		csvFileLotte.LoadResource ("config_lottes");
		for (int i = 1; i < csvFileLotte.NumberRow; i++) 
		{
			string lotteId = csvFileLotte.GetValue (i, "Id");
			if (string.IsNullOrEmpty (lotteId))
				continue;

			LotteInfo info = new LotteInfo ();
			info.Name = csvFileLotte.GetValue (i, "Name");
			// Ratio falls back to 1, not 0, when the cell yields no number.
			info.Ratio = csvFileLotte.GetValueInt (i, "Ratio", 1);
			info.Slot = csvFileLotte.GetValueInt (i, "Slot", 0);
			string val = csvFileLotte.GetValue (i, "PrizeType");
			// Unrecognised prize names, blank included, map to None.
			if (val == "Coin")
				info.PrizeType = LottePrizeType.Coin;
			else if (val == "Consume")
				info.PrizeType = LottePrizeType.Consume;
			else if (val == "ConsumeEX")
				info.PrizeType = LottePrizeType.ConsumeEX;
			else if (val == "Background")
				info.PrizeType = LottePrizeType.Background;
			else if (val == "Over")
				info.PrizeType = LottePrizeType.Over;
			else
				info.PrizeType = LottePrizeType.None;

			m_lotteInfos.Add (info);
		}

		m_birdInfos.Clear();
		CSVSheet csvFileBird = new CSVSheet ();
		csvFileBird.LoadResource ("config_birds");
		// Consecutive rows with the same Id form one bird: the first row creates the entry and
		// supplies Name, Tip and Kind, and each following row adds one more level description. A
		// matching Id further down, after a different bird, starts a new entry.
		BirdInfo lastBirdInfo = null;
		for (int i = 1; i < csvFileBird.NumberRow; i++) 
		{
			string birdName = csvFileBird.GetValue (i, "Name");
			if (string.IsNullOrEmpty (birdName))
				continue;

			int id = csvFileBird.GetValueInt(i, "Id", -1);
			int levelIdx = 0;
			// Example: three rows with Id 5 give one BirdInfo, with LevelDesc[0], [1] and [2]
			// filled and MaxLevel 3.
			if (lastBirdInfo == null || id != lastBirdInfo.Id)
			{
				lastBirdInfo = new BirdInfo();
				m_birdInfos.Add(lastBirdInfo);
				lastBirdInfo.Id = id;
				lastBirdInfo.MaxLevel = 1;
				lastBirdInfo.Name = csvFileBird.GetValue(i, "Name");
				lastBirdInfo.Tip = csvFileBird.GetValue(i, "Tip");
				string val = csvFileBird.GetValue (i, "Kind");
				if (val == "Super")
					lastBirdInfo.Kind = BirdKind.Super;
				else if (val == "Hyper")
					lastBirdInfo.Kind = BirdKind.Hyper;
				else if (val == "Ultra")
					lastBirdInfo.Kind = BirdKind.Ultra;
				else if (val == "Legendary")
					lastBirdInfo.Kind = BirdKind.Legendary;
				else
					lastBirdInfo.Kind = BirdKind.Classic;
			}
			else
			{
				// The current MaxLevel is the next free slot; it is read before being incremented.
				levelIdx = lastBirdInfo.MaxLevel;
				lastBirdInfo.MaxLevel += 1;
			}
			lastBirdInfo.LevelDesc[levelIdx] = csvFileBird.GetValue(i, "LevelDesc");
		}

		m_tunnelParams.Clear();
		CSVSheet csvFileTunnel = new CSVSheet();
		csvFileTunnel.LoadResource("config_tunnels");
		// Starts with all fields at zero, so the first tunnel falls back to 0 for any value it
		// cannot read.
		TunnelParam lastTunnelParam = new TunnelParam();
		for (int i = 1; i < csvFileTunnel.NumberRow; i++)
		{
			int id = csvFileTunnel.GetValueInt(i, "Tunnel", -1);
			if (id == -1)
				continue;

			var info = new TunnelParam();
			info.Id = id;
			// The previous tunnel's value is passed as the fallback, so a column left empty
			// carries forward; e.g. CoinGroup 4 on one row and blank on the next gives 4 again.
			info.CoinGroup = csvFileTunnel.GetValueInt(i, "CoinGroup", lastTunnelParam.CoinGroup);
			info.NumHumanGroup = csvFileTunnel.GetValueInt(i, "NumHumanGroup", lastTunnelParam.NumHumanGroup);
			info.MinSizeHuman = csvFileTunnel.GetValueInt(i, "MinSizeHuman", lastTunnelParam.MinSizeHuman);
			info.MaxSizeHuman = csvFileTunnel.GetValueInt(i, "MaxSizeHuman", lastTunnelParam.MaxSizeHuman);

			info.NumVehicles = csvFileTunnel.GetValueInt(i, "NumVehicles", lastTunnelParam.NumVehicles);
			info.MinVehicleSize = csvFileTunnel.GetValueInt(i, "MinVehicleSize", lastTunnelParam.MinVehicleSize);
			info.MaxVehicleSize = csvFileTunnel.GetValueInt(i, "MaxVehicleSize", lastTunnelParam.MaxVehicleSize);

			info.NumBombGroup = csvFileTunnel.GetValueInt(i, "NumBombGroup", lastTunnelParam.NumBombGroup);
			info.MinBombSize = csvFileTunnel.GetValueInt(i, "MinBombSize", lastTunnelParam.MinBombSize);
			info.MaxBombSize = csvFileTunnel.GetValueInt(i, "MaxBombSize", lastTunnelParam.MaxBombSize);
			info.MaxCarRace = csvFileTunnel.GetValueInt(i, "MaxCarRace", lastTunnelParam.MaxCarRace);
			info.MaxPlaneRace = csvFileTunnel.GetValueInt(i, "MaxPlaneRace", lastTunnelParam.MaxPlaneRace);

			info.BonusRate = csvFileTunnel.GetValueInt(i, "BonusRate", lastTunnelParam.BonusRate);
			
			m_tunnelParams.Add(info);
			// Only kept rows update the carry-forward source; rows skipped for lacking a Tunnel id
			// are ignored.
			lastTunnelParam = info;
        }
    }

    /// <summary>
    /// Returns null both when the resource is missing or not a TextAsset and when JSON parsing
    /// throws, so callers cannot tell the two apart.
    /// </summary>
    public LevelConfig LoadRawLevelConfig(string rawFileName)
    {
        // rawFileName is a Resources path, without the file extension.
        var jsonRes = Resources.Load(rawFileName) as TextAsset;
        if (jsonRes == null) return null;

        var jsonText = jsonRes.text;

        LevelConfig levelConfig = null;
        try
        {
            levelConfig = JsonConvert.DeserializeObject<LevelConfig>(jsonText);
        }
        catch (System.Exception)
        {
            levelConfig = null;
        }

        return levelConfig;
    }
}
