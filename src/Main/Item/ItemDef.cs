/// <summary>
/// Holds the item category and subcategory enums plus static helpers that spend an item from the
/// player's stock and apply its buffs. Each SubTypes group restarts its numbering, so a subtype's
/// meaning depends on its Types value. The Use overloads all resolve a ConfigItemData and defer to
/// the first one.
/// </summary>
public class ItemDef
{
	public enum Types
	{
		InitProp = 1,
		SceneProp,
		Obstacle,
		Trigger,
		Debris,
		Assets,
		VipCards
	}
	
	/// <summary>
	/// Values repeat across groups: DoubleScore, CoinConv, Speedup and RoleDebris are all 1, and
	/// Lurker equals GoldCoin (11), so these members compare equal.
	/// </summary>
	public enum SubTypes
	{
		DoubleScore = 1,
		HpExtra,
		EnergyFill,
		CoinConv = 1,
		LotusConv,
		Magnet = 3,
		Propeller,
		SkillDrug,
		AttackBack = 9,
		GoldCoin = 11,
		GoldCoinBig,
		Lotus,
		LotusBig,
		TiLi,
		TiLiBig,
		Frog,
		GoldCoinBox,
		RedSpirit = 43,
		BlueSpirit,
		GreenSpirit,
		WhiteSpirit,
		Spawn = 99,
		Role1 = 31,
		Role2,
		Role3,
		Role4,
		Role5,
		Role6,
		Role7,
		Gift1,
		Gift2,
		Speedup = 1,
		BossPortal,
		RewardPortal,
		BossAttack,
		JumpPad,
		SkyboxSwitch,
		BossWarning,
		RoleDebris = 1,
		Statue = 50,
		Monster01,
		Monster02,
		Monster03,
		Monster04,
		Monster05,
		Lurker = 11,
		IronBall = 28,
		ElectricityDrill,
		CrashCar = 36,
		Truck,
		Monster1 = Monster01, Monster5 = Monster05, Rainbow = RewardPortal,
	}
	
	/// <summary>
	/// Returns false only when deduction is requested and the stored count is zero or less;
	/// otherwise it removes one item, then adds every listed buff once.
	/// </summary>
	public static bool Use(ConfigItemData cid, bool checkDeduct=true, bool addBuff=true)
	{
		if (checkDeduct)
		{
			if (GameData.GetItemNum(cid.id) <= 0)
				return false;
			GameData.AddItem(cid.id, -1);
		}
		if (addBuff)
		{
			for (int i=0; i<cid.buffs.Length; i++)
				Player.Instance.AddBuff(cid.buffs[i]);
		}
		return true;
	}
	
	public static bool Use(int itemId, bool checkDeduct=true, bool addBuff=true)
	{
		return Use(ConfigItemDataMgr.Get(itemId), checkDeduct, addBuff);
	}
	
	public static bool Use(ItemDef.Types type, ItemDef.SubTypes subType, bool checkDeduct=true, bool addBuff=true)
	{
		return Use(ConfigItemDataMgr.Get(type, subType), checkDeduct, addBuff);
	}
	
	/// <summary>
	/// Role1..Role7 are 31..37. The switch compares numbers, so any member with those values maps
	/// too; for example, Truck (37) gives 10007. Everything else gives 0.
	/// </summary>
	public static int RoleTypeToId(ItemDef.SubTypes subType)
	{
		if (subType < ItemDef.SubTypes.Role1 || subType > ItemDef.SubTypes.Role7)
			return 0;
		switch (subType)
		{
		case ItemDef.SubTypes.Role1:
			return 10001;
		case ItemDef.SubTypes.Role2:
			return 10002;
		case ItemDef.SubTypes.Role3:
			return 10003;
		case ItemDef.SubTypes.Role4:
			return 10004;
		case ItemDef.SubTypes.Role5:
			return 10005;
		case ItemDef.SubTypes.Role6:
			return 10006;
		case ItemDef.SubTypes.Role7:
			return 10007;
		default:
			return 0;
		}
	}
}
