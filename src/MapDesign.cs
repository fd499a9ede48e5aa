/*
 * Loads one map's layout from a JSON text asset under Resources/map and exposes it through
 * getters. loadMap picks the file by map type and reads the entry named "map" plus no. It fills
 * the size, start positions, wall and goal grids, and for the trail type a trail-position grid,
 * and it writes the width into Gaminfo.mapsize. The getters return the stored arrays themselves,
 * so callers share them with this object. The array fields are null until loadMap has run.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class MapDesign {
	/// <summary>
	/// Single-bit values that can be OR-ed together; for example, TOP|LEFT is 0x09.
	/// </summary>
	public static int TOP    = 0x01;
	public static int RIGHT  = 0x02;
	public static int BOTTOM = 0x04;
	public static int LEFT   = 0x08;
	public static int LTOP   = 0x10;
	public static int RTOP   = 0x20;
	public static int ULEFT  = 0x40;
	public static int DLEFT  = 0x80;
	
	
	private int mStageCount;
	private string mName = string.Empty;
	private int mSizeX;
	private int mSizeY;
	private int[][] mWalls;
	private int[][] mGoals;
	private int mInitialPositionX;
	private int mInitialPositionY;
	private int mInitialPositionX2;
	private int mInitialPositionY2;
	private int[][] mTrailPos;
	private int mGoalCount;
	
	// Constructor
	public MapDesign() {
	}
	
	public void loadMap(string mapType, string no) {
		Debug.Log("loadMap: " + mapType + ", " + no);
		// Resources.Load returns null for a missing asset, so an unknown type makes mapdata null
		// and the next line throws.
		TextAsset mapdata = Resources.Load("map/" + mapType + "_map") as TextAsset; 
		
		var dict = Json.Deserialize(mapdata.text) as Dictionary<string, object>;
		// Counts every top-level key in the JSON object, not only the map entries.
		mStageCount = dict.Count;
		Debug.Log("mStageCount=" + mStageCount);
		// no is appended as text, so "3" reads key "map3"; a missing key throws
		// KeyNotFoundException.
		var map = dict["map"+no] as Dictionary<string, object>;
		mName = map["name"] as string;
		Debug.Log("name: " + mName + " type: " + map["name"].GetType());
		mSizeX = System.Convert.ToInt32(map["width"]);
		mSizeY = System.Convert.ToInt32(map["height"]);
		Debug.Log("width= " + mSizeX + " height=" + mSizeY);
		Gaminfo.mapsize = mSizeX;

		// Trail maps read no start position; type "two" also reads startX2 and startY2.
		if (!mapType.Equals("trail")) {
			mInitialPositionX = System.Convert.ToInt32(map["startX"]);
			mInitialPositionY = System.Convert.ToInt32(map["startY"]);
			Debug.Log("startX=" + mInitialPositionX + " startY=" + mInitialPositionY);
		}
		if (mapType.Equals("two")) {
			mInitialPositionX2 = System.Convert.ToInt32(map["startX2"]);
			mInitialPositionY2 = System.Convert.ToInt32(map["startY2"]);
			Debug.Log("startX2=" + mInitialPositionX2 + " startY2=" + mInitialPositionY2);
		}
		
		// Rows are jagged arrays indexed [row][column], which is why getWalls(x, y) reads
		// mWalls[y][x].
		var walldesign = map["wall"] as List<object>;
		mWalls = new int[walldesign.Count][];
		Debug.Log("wall: " + walldesign.Count);
		for(int i=0; i<walldesign.Count; i++) {
			var wallline = walldesign[i] as List <object>;
			mWalls[i] = new int[wallline.Count];
			for(int j=0; j<wallline.Count; j++) {
				mWalls[i][j] = System.Convert.ToInt32(wallline[j]);
				Debug.Log("wall: i=" + i + " j=" + j + " " + mWalls[i][j]);    
			}
		}
		
		var goaldesign = map["goal"] as List<object>;
		mGoals = new int[goaldesign.Count][];
		Debug.Log("goal: " + goaldesign.Count);
		
		mGoalCount = 0;
		for(int i=0; i<goaldesign.Count; i++) {
			var goalline = goaldesign[i] as List <object>;
			mGoals[i] = new int[goalline.Count];
			Debug.Log("i=" + i + " count=" + goalline.Count);
			for(int j=0; j<goalline.Count; j++) {
				mGoals[i][j] = System.Convert.ToInt32(goalline[j]);
				// Sums the cell values rather than counting nonzero cells, so a cell holding 2
				// adds 2 to mGoalCount.
				mGoalCount += mGoals[i][j];
				Debug.Log("goal: i=" + i + " j=" + j + " " + mGoals[i][j] + " " + mGoalCount);
			}
		} 
		Debug.Log("goal count=" + mGoalCount);

		if (mapType.Equals("trail")) {
			var trailPosDesign = map["trailpos"] as List<object>;
			mTrailPos = new int[trailPosDesign.Count][];
			for(int i=0; i<trailPosDesign.Count; i++) {
				var trailPos = trailPosDesign[i] as List <object>;
				mTrailPos[i] = new int[trailPos.Count];
				for(int j=0; j<trailPos.Count; j++) {
					mTrailPos[i][j] = System.Convert.ToInt32(trailPos[j]);
				}
			} 
		}
	}
	
	// Properties
	public int getStageCount() {
			return mStageCount;
	}
	
	public string getName() {
		return mName;
	}
	
	public int[][] getWalls() {
		return mWalls;
	}
	
	public int getWalls(int x, int y) {
		return mWalls[y][x];
	}
	
	public int[][] getGoals() {
		return mGoals;
	}
	
	public int getGoalCount() {
		return mGoalCount;
	}
	
	public int getSizeX() {
		return mSizeX;
	}
	
	public int getSizeY() {
		return mSizeY;
	}
	
	public int getInitialPositionX() {
		return mInitialPositionX;
	}
	
	public int getInitialPositionY() {
		return mInitialPositionY;
	}
	
	public int getInitialPositionX2() {
		return mInitialPositionX2;
	}
	
	public int getInitialPositionY2() {
		return mInitialPositionY2;
	}
	
	/// <summary>
	/// The index order differs from getWalls: here x selects the row.
	/// </summary>
	public int getTrailPosition(int x, int y) {
		return mTrailPos[x][y];
	}
	
	public int[][] getTrailPos() {
		return mTrailPos;
	}
}
