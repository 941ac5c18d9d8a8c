/// <summary>
/// Stores collected brains and gold plus a have-data flag, all cleared by Reset.
/// </summary>
public class GameReultData  
{	
	public bool HaveData;
	public int BrainCollected;
	public int GoldCollected;
	
	public GameReultData()
	{
		Reset();
	}
	public void Reset()
	{
		HaveData = false;
		BrainCollected = 0;
		GoldCollected = 0;
	}
}
