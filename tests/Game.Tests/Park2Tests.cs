// Jobs 53-63: amusement-park games, part 2, each opened by its key in the game list.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Park2Tests
{
    static T F<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o); }
    static bool LeftToPark() { return Game.Lines.Any(l => l == "scene Scenes_A13" || l.Contains("no scene 'Scenes_A13'")); }
    static bool Logged(string game) { return SaveGameHas("遊樂園/" + game); }
    static bool SaveGameHas(string record) { return BayatGames.SaveGameFree.SaveGame.Load("UsageHistory", new UpdateUsageHistory.UsageHistory()).records.Any(r => r.EndsWith(record)); }

    [Fact]
    public void Job53_FruitPuzzle_RightPieceScoresByTimeLeft_WrongReturns_ThreeRoundsClear_AgainAndLeave()
    {
        using var g = new Game();
        g.Open("FruitPuzzle");
        var f = g.Get<FruitPuzzle>();
        Assert.True(Logged("水果拼拼樂"));
        g.Do("call FruitPuzzle FruitPuzzle.GamePrepared");
        g.Wait(2);
        var drag = F<System.Collections.Generic.List<GameObject>>(f, "DragObj");
        var before = drag[1].transform.position;
        g.Do("call FruitPuzzle FruitPuzzle.ClickDragObj 1");
        g.Do("call FruitPuzzle FruitPuzzle.GetPutAreaIndex 2");
        g.Do("call FruitPuzzle FruitPuzzle.PutDragObj");
        Assert.Equal(before, drag[1].transform.position);
        Assert.Equal(0, F<int>(f, "score"));
        int left = (int)F<float>(f, "time");
        g.Do("call FruitPuzzle FruitPuzzle.ClickDragObj 0");
        g.Do("call FruitPuzzle FruitPuzzle.GetPutAreaIndex 0");
        g.Do("call FruitPuzzle FruitPuzzle.PutDragObj");
        Assert.Equal(50 * left, F<int>(f, "score"));
        Assert.False(drag[0].GetComponent<BoxCollider2D>().enabled);
        for (int round = 0; round < 3; round++)
        {
            for (int i = round == 0 ? 1 : 0; i < 9; i++)
            {
                g.Do("call FruitPuzzle FruitPuzzle.ClickDragObj " + i);
                g.Do("call FruitPuzzle FruitPuzzle.GetPutAreaIndex " + i);
                g.Do("call FruitPuzzle FruitPuzzle.PutDragObj");
            }
            g.Wait(12);
        }
        Assert.True(f.Stage[2].activeSelf);
        g.Do("call FruitPuzzle FruitPuzzle.PlayAgain");
        g.Wait(2);
        Assert.Equal(0, F<int>(f, "score"));
        Assert.Equal(0, F<int>(f, "levelIndex"));
        Assert.True(f.Stage[0].activeSelf);
        g.Do("call FruitPuzzle FruitPuzzle.LeaveGame");
        g.Wait(2);
        Assert.True(LeftToPark());
    }
}
