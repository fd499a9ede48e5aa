using System.Linq;
using Xunit;

public class MapTests : Play {
	[Fact]
	public void EveryModesMapsLoadAsTheGameReadsThem() {
		int[] tutorialGoals = { 4, 2, 5, 2, 2, 2 };
		for (int mode = 0; mode < 6; mode++) {
			for (int no = 0; no < 3; no++) {
				Gaminfo.gamemode = mode;
				var map = new MapDesign();
				map.loadMap(Gaminfo.modestr[mode], no.ToString());
				Assert.Equal(3, map.getStageCount());
				Assert.Equal(5, map.getSizeX());
				Assert.Equal(5, map.getSizeY());
				Assert.Equal(5, Gaminfo.mapsize);
				int[][] goals = map.getGoals();
				int count = goals.Sum(row => row.Count(g => g == 1 || (mode == 2 && g == 5)));
				Assert.True(count > 0);
				if (no == 0) {
					Assert.Equal(tutorialGoals[mode], count);
				}
				int[] start = mode == 5 ? map.getTrailPos()[0] : new[] { map.getInitialPositionX(), map.getInitialPositionY() };
				Assert.InRange(start[0], 0, 4);
				Assert.InRange(start[1], 0, 4);
				Assert.Equal(0, goals[start[1]][start[0]]);
				for (int i = 1; mode == 5 && i < map.getTrailPos().Length; i++) {
					int[] a = map.getTrailPos()[i - 1], b = map.getTrailPos()[i];
					Assert.Equal(1, System.Math.Abs(a[0] - b[0]) + System.Math.Abs(a[1] - b[1]));
				}
				for (int y = 0; y < 5; y++) {
					for (int x = 0; x < 5; x++) {
						Assert.False(x < 4 && (map.getWalls(x, y) & MapDesign.RIGHT) > 0 && (map.getWalls(x + 1, y) & MapDesign.LEFT) > 0);
						Assert.False(y < 4 && (map.getWalls(x, y) & MapDesign.BOTTOM) > 0 && (map.getWalls(x, y + 1) & MapDesign.TOP) > 0);
					}
				}
			}
		}
	}
}
