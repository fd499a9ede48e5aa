/// <summary>
/// Holds static game state shared across scenes: language, sound, selected mode, level and stage,
/// and map number. It also holds per-mode progress, stage tables, bomb counts and UI flags.
/// </summary>
public static class Gaminfo
{
    public static string carrier = "GM";
    public static int lang = 0; // ko 0, en 1
	public static int sound = 0; // on 1, off 0
	public static int gamemode = 0; // simple 0, bomb 1, two 2, normal 3, moving 4, trail 5
	public static int levelselect = 0;
    public static int stageselect = 0;
	public static string mapno = "0";
	/// <summary>
	/// Indexed by gamemode; modeSelect fills it, and GameUI.Gameover raises it.
	/// </summary>
	public static int[] openlevel = new int[6];
	/// <summary>
	/// One row per game mode, one entry per level giving that level's stage count; goNext uses a
	/// row's length as the mode's level count.
	/// </summary>
	public static int[][] stageCount = new int[][]{
		new int[] { 100,100,100,100,100,100,100,100,100,70 },
		new int[] { 70,70,70,70,72 },
		new int[] { 60,60,60,60,60,40 },
		new int[] { 100,100,100,100,100,100,100,100,100,100 },
		new int[] { 100,100,100,100,100 },
		new int[] { 60,60,60,60,65}
	}; // 10,5,6,10,5,5

	public static int[][] tutorialDir = new int[][]{
		new int[] { 4,1,2,3,0 },
		new int[] { 4,1,2,0,3,0 },
		new int[] { 2,3,4,1,2,0 },
		new int[] { 3,4,3,2,3,4,1,4,3,0 },
		new int[] { 0,0,0,1,4,1,0 },
		new int[] { 1,4,0 }
	};
	
    /// <summary>
    /// Each value equals the sum of that mode's stageCount row, e.g. 9 × 100 + 70 = 970 for mode 0.
    /// </summary>
    public static int[] maxLevel = new int[]{970,352,340,1000,500,305};
	
	public static int bombCount = 0;
	public static int bomb2Count = 0;
	public static int bomb3Count = 0;
	public static int goalCount = 0;
    public static int asdfgh = 0;
    /// <summary>
    /// Sets Gameover's star thresholds at mapsize × 10 seconds.
    /// </summary>
    public static int mapsize = 0;
    public static string[] modestr = {"simple", "bomb", "two", "normal", "moving", "trail"};
    public static bool gostage = false;
    public static bool isDirButtonOn = false;

    public static int soundno = 0;
}
