/*
 * Fight tests for a freshly built scene, driven through the SceneTest helpers: Type clicks named
 * controls or waits, RunUntil advances frames until a condition holds, and scene.Run advances a
 * fixed time. The tests then check UserData, the fight panel, the drop and bag views, and the
 * visible texts. Random is seeded with 1 before each test, so the draws these tests depend on
 * follow one fixed sequence.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests : SceneTest
{
    [Fact]
    public void WinningARoomLaysOutDropsAndTheLastWinSavesIt()
    {
        WinFirstFight();
        Assert.False(Fight.gameObject.activeSelf);
        Assert.Equal(2, TataGai.FallingViewScript.transform.childCount);
        Assert.Equal("2", Fight.FrigMonster.ID);
        Assert.Contains("Room1: 哥布林", scene.Texts());
        // Room1's second monster, ID "2", is fought here, and beating it is the last win of the
        // room.
        Type("Fright_btn");
        RunUntil(() => !Fight.onReading);
        // As in WinFirstFight, 1.1 more seconds let the step after the fight run before the saved
        // state and the item count of "5" are checked.
        scene.Run(1.1f);
        Assert.Equal(1, User.MapData["1,1,1"]);
        Assert.Equal(1, User.packeageData["5"]);
        Assert.False(TataGai.FrigorLeaveScript.Fright_btn.gameObject.activeSelf);
    }

    [Fact]
    public void InTheTerrSceneTheLastWinSavesState2AndAddsATerrainItem()
    {
        scene = Scene.Build(true);
        // With a single monster, the first win is also the last, so the terrain save happens at
        // once.
        scene.Points[0].eventPoint.Monsters = "1";
        WinFirstFight();
        Assert.False(Fight.EatReHPbtn_obj.activeSelf);
        Assert.Equal(2, User.MapData["1,1,1"]);
        var terrItem = User.TerrItems.Single();
        Assert.Equal("森林", Singleton<CfgController>.Instance.ReadItemCfg(terrItem.Key).Type);
        // Only a lower bound is checked on the amount of the terrain item.
        Assert.True(terrItem.Value >= 1);
    }

    [Fact]
    public void LosingAFightLosesTheParty()
    {
        Type("Room60", "Fright_btn");
        RunUntil(() => !Fight.onReading);
        // The party's HP slider is already at 0 when the fight stops, before the follow-up tip
        // appears.
        Assert.Equal(0, Fight.RiskerHP_slid.value);
        scene.Run(1.1f);
        Assert.Contains("Tips_txt: 全军覆没", scene.Texts());
        // Both adventurers are listed as dead, in the order "1", "2", and their army counts drop
        // to a total of 0.
        Assert.Equal(new[] { "1", "2" }, User.DeathRis);
        Assert.Equal(0, User.armyData["1"] + User.armyData["2"]);
        Assert.False(TataGai.FrigorLeaveScript.gameObject.activeSelf);
    }

    [Fact]
    public void AReviveMonsterComesBackOnce()
    {
        scene.Points[0].eventPoint.Monsters = "3";
        Type("Room1", "Fright_btn");
        // The revive record shows up while the fight is still running, which the next assert
        // checks.
        RunUntil(() => scene.Texts().Contains("Record: 骷髅兵复活了"));
        Assert.True(Fight.onReading);
        RunUntil(() => !Fight.onReading);
        // MonIDindex 1 after the end means the point moved past its single monster, so the revive
        // did not repeat.
        Assert.Equal(1, scene.Points[0].MonIDindex);
    }

    [Fact]
    public void WithAutoModeOffAdventurersWaitForTheirButton()
    {
        // Typing the toggle flips it, turning auto mode off, and its second child's label turns
        // gray.
        Type("Room1", "Fright_btn", "AutoMode_togg");
        var label = Fight.AutoMode_togg.transform.GetChild(1).GetComponent<Text>();
        Assert.Equal(Color.gray, label.color);
        scene.Run(1.5f);
        var rows = Fight.risSkillName_s;
        Assert.Equal(Fight.monsterReading_.MonsterHP_slid.maxValue, Fight.monsterReading_.MonsterHP_slid.value);
        // After 1.5 seconds the monster is untouched and row 1's reading bar sits full at 1, so
        // the adventurers are waiting.
        Assert.Equal(1, rows[1].Reading_slid.value);
        Type("剑士");
        // Clicking 剑士 makes only row 0 act and empties its bar, while row 1 keeps waiting until
        // auto mode is turned back on.
        Assert.True(rows[0].Reading_slid.value < 1);
        Assert.Equal(1, rows[1].Reading_slid.value);
        Type("AutoMode_togg");
        Assert.Equal(Color.white, label.color);
        Assert.True(rows[1].Reading_slid.value < 1);
    }

    [Fact]
    public void EatingFishHealsAfterTheCooldownUpToTheMaximum()
    {
        Switch.BagItems.Add(new BagItem("4", "鱼干", 2));
        Switch.BagRAM = 2;
        Type("Room1", "Fright_btn", "AutoMode_togg");
        Fight.DeaATK = Fight.FrigMonster.ATK;
        var hp = Fight.RiskerHP_slid;
        hp.value = 100;
        Type("鱼干X2");
        // The first bite lands during the cooldown and heals nothing.
        Assert.Equal(100, hp.value);
        Type("wait 1.5", "鱼干X2");
        // After waiting 1.5 seconds one fish heals 20, from 100 to 120, and takes one unit from
        // the bag.
        Assert.Equal(120, hp.value);
        Assert.Equal(1, Switch.BagRAM);
        hp.value = 175;
        Type("wait 1.6", "鱼干X1");
        // 175 + 20 would be 195, but healing is capped at the maximum of 180.
        Assert.Equal(180, hp.value);
        Assert.Contains("EatReHP_btn: 鱼干X0", scene.Texts());
    }

    [Fact]
    public void IsDodgeIsTrueWhenTheAttackIsDodged()
    {
        // Counts dodges over 1000 random calls; the ranges are wide because the outcome is random.
        float DodgeRate(float dodge, float hit) => Enumerable.Range(0, 1000).Count(i => Fight.IsDodge(dodge, hit)) / 1000f;
        Assert.InRange(DodgeRate(2, 30), 0, 0.1f);
        Assert.InRange(DodgeRate(10, 10), 0.15f, 0.4f);
        Assert.InRange(DodgeRate(30, 2), 0.9f, 1);
    }
}
