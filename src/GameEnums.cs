// The game's own small enums. Values that index arrays, are stored as numbers or name config rows are fixed
// by their callers; a second name for the same thing shares the value (e.g. Balloon = Balloons).

/// <summary>Player forms. The value indexes Gameplay's controller and level arrays (11 slots, 9 has no
/// form) and the upgrade groups (4 upgrades each). The quest tracker's names are aliases of the forms.
/// Helicopter, NinjaTurtle and BlueTruck are only compared with a flipped vehicle's type: no slot.</summary>
public enum BonusType
{
    None = 0, Tsunami = 1, Ninja = 2, GiantZ = 3, Dragon = 4, Quarterback = 5, Balloons = 6, Random = 7, GoldZ = 8,
    RiderZ = 10, MAX = 11, Helicopter, NinjaTurtle, BlueTruck,
    Tor = Tsunami, Ghost = Dragon, King = Quarterback, Balloon = Balloons, Midas = GoldZ, Kid = RiderZ
}

/// <summary>Daily (and per-game "_1_Game") mission ids: each value is the n of a MISSION_n row of config_quests.</summary>
public enum idQuest
{
    Eat_Human = 291, Flip_vehicles, Flip_Cars, Flip_Bus, Collect_bonuses, Collect_Coin, Des_Bomb,
    Des_Bomb_Tor, Des_Bomb_Ninja, Des_Bomb_Dragon, Des_Bomb_Ghost, Des_Bomb_King, Des_Bomb_Balloon, Des_Bomb_Midas, Des_Bomb_Rider,
    Des_Vehile_Tor, Des_Vehile_Ninja, Des_Vehile_Dragon, Des_Vehile_Ghost, Des_Vehile_King, Des_Vehile_Balloon, Des_Vehile_Midas, Des_Vehile_Rider,
    Eat_Human_Tor, Eat_Human_Ninja, Eat_Human_Dragon, Eat_Human_Ghost, Eat_Human_King, Eat_Human_Balloon, Eat_Human_Midas, Eat_Human_Rider,
    Col_Coin_Tor, Col_Coin_Ninja, Col_Coin_Dragon, Col_Coin_Ghost, Col_Coin_Kingr, Col_Coin_Balloon, Col_Coin_Midas, Col_Coin_Rider,
    Flip_vehicles_1_Game, Flip_Cars_1_Game, Flip_Bus_1_Game, Flip_Tank_1_Game, Collect_bonuses_1_Game, Collect_Coin_1_Game, Des_Bomb_1_Game,
    Des_Bomb_Tor_1_Game, Des_Bomb_Ninja_1_Game, Des_Bomb_Dragon_1_Game, Des_Bomb_Ghost_1_Game, Des_Bomb_King_1_Game, Des_Bomb_Balloon_1_Game, Des_Bomb_Midas_1_Game, Des_Bomb_Rider_1_Game,
    Des_Vehile_Tor_1_Game, Des_Vehile_Ninja_1_Game, Des_Vehile_Dragon_1_Game, Des_Vehile_Ghost_1_Game, Des_Vehile_King_1_Game, Des_Vehile_Balloon_1_Game, Des_Vehile_Midas_1_Game, Des_Vehile_Rider_1_Game,
    Eat_Human_Tor_1_Game, Eat_Human_Ninja_1_Game, Eat_Human_Dragon_1_Game, Eat_Human_Ghost_1_Game, Eat_Human_King_1_Game, Eat_Human_Balloon_1_Game, Eat_Human_Midas_1_Game, Eat_Human_Rider_1_Game,
    Col_Coin_Tor_1_Game, Col_Coin_Ninja_1_Game, Col_Coin_Dragon_1_Game, Col_Coin_Ghost_1_Game, Col_Coin_Kingr_1_Game, Col_Coin_Balloon_1_Game, Col_Coin_Midas_1_Game, Col_Coin_Rider_1_Game,
    Buy_Hat = 369, Buy_Hat_Coin, Buy_Hat_Token, Buy_Hat_Video, Upgrade_Transform
}

/// <summary>Parked vehicle kinds (0-4 are placeable). The other names all mean the dust bin.</summary>
public enum VehicleType { DUST_BIN, CAR, BUS, TANK, AIR_PLANE, VEHICLE = DUST_BIN, TRUCK = DUST_BIN, VAN = DUST_BIN, BIKE = DUST_BIN, ONG_BINH = DUST_BIN }

/// <summary>How a zombie died. A moving car and a helicopter each go by several names.</summary>
public enum DeathReason
{
    Unknown, Hole, Bomb, BeBlocked, MovingVehicle, Helicopter,
    Car = MovingVehicle, BlackCar = MovingVehicle, Vehicle_GROUND = MovingVehicle,
    HELICOPTER = Helicopter, HelicopterVehicle = Helicopter, HelicopterRotor = Helicopter, Vehicle_AIR = Helicopter
}

/// <summary>Placement kinds, stored as numbers in level files.</summary>
public enum ObjectType { None, Ground, Hole, Human, Vehicle, Bomb, Diamond, CarRace, PlaneRace, Bonus }

public enum JumpType { SHORT_JUMP, MEDIUM_JUMP, LONG_JUMP, IMPOSIBLE_JUMP }

public enum BOMB_TYPE { NORMAL }

/// <summary>Consumable slots; slot 0 is the civilians pack, which the quests count apart.</summary>
public enum ConsumeType { Magnet = 1, Charge, Battery, Jetpack }

public enum QuestLevel { Easy, Medium, Hard }

/// <summary>Quest value types as DataConfigMrg numbers them (ONE 0, RANDOM 1, COMPARE 2).</summary>
public enum QuestSetType { One, Random, Set }

public enum MissionType { NONE, MULTI, LIMIT, ONE }

/// <summary>Lucky spin prizes: MAX is the number of prizes on the wheel.</summary>
public enum GiftType { MAX = 8 }

public enum TypeSound
{
    ZombieJumpNormal, GainCoin, GainCoinPerfect, GainBonus, Gold_Magnet, Purchase_Button, Close_Button, Spin_Button, Sound_Status_On_BG,
    Bomb_Exp, Bomb_Slash, Bomb_Freeze, Freeze_Vehile, Gold_Vehile, Kill_Human_By_Ghost,
    Flip_Car_2, Flip_Car_4, Flip_Bus_8, Flip_Tank_16, Exp_Car_2, Exp_Car_4, Exp_Bus_8, Exp_Bus_16,
    Flame_Car_2, Flame_Car_4, Flame_Bus_8, Flame_Tank_16, Slash_Car_2, Slash_Car_4, Slash_Bus_8, Slash_Tank_16,
    Tsunami_Tap, Ninja_Jump, Ninja_Double_Jump, Ninja_Throw_Shuriken, Giant_Jump, Giant_Grounding, Quaterback_Jump, Quarterback_Grounding,
    Balloon_Tap, Balloon_Up, Gold_Jump, Rider_Jump, Rider_ThowUp,
    Death_Zombie_Bonus_Ninja, Death_Zombie_Bonus_Giant_Z, Death_Zombie_Bonus_Balloon, Death_Zombie_Bonus_Rider
}

/// <summary>An upgrade condition: upgrade index + 1; 0 is none.</summary>
public enum TypeConditionIndex { None }

public enum TypeFortuneReward { Gold, Gem, FortuneChest }

public enum TypeShop { Upgrade, Mission, ConditionUpgrade }

/// <summary>Birds with their own behaviour, by their index in config_birds.</summary>
public enum TypeBird { Giving_Me_Money_bird = 8, HealStar_bird = 12 }

/// <summary>Market items; the lottery ticket is also called Hat by the market entry.</summary>
public enum MarketObjectType { Consume, Ticket, SkipMission, Hat = Ticket }

/// <summary>Coin shop items; a real-money item is written IAP by the config reader.</summary>
public enum MarketCoinItemType { IAP, Diamond, Custom, RealMoney = IAP }

public enum LottePrizeType { None, Coin, Consume, ConsumeEX, Background, Over }

public enum BirdKind { Classic, Super, Hyper, Ultra, Legendary }

public enum GoldBonusStatus { None }

public enum eAdsResultState { Failed, Completed }
