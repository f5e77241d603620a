/*
 * Map-point tests built on the SceneTest helpers: rooms, retreat, leaving, drops and bag,
 * cemetery, shop, evacuation and the item offer before monster 60. Each test types the control
 * names a player would click, then checks the panels and the shared UserData and Switch_script
 * singletons.
 */
using System.Linq;
using Xunit;

public class PointTests : SceneTest
{
    [Fact]
    public void OpeningAPointShowsItAndReadiesTheFight()
    {
        Type("Room1", "Room1");
        Assert.Equal("1", Fight.FrigMonster.ID);
        Assert.Equal(180, Fight.AllHP);
        Assert.Equal(180, Fight.RiskerHP_slid.value);
        Assert.Subset(scene.Texts().ToHashSet(), new[] { "Envi_txt: 森林", "MonNumber_txt: 怪物：2", "Describe_txt: 软绵绵的史莱姆" }.ToHashSet());
        Type("Cemetery");
        // Opening the cemetery point sets the scene's BuiType.
        Assert.Equal(BuiType.Cemetery, TataGai.BuiType);
    }

    [Fact]
    public void NewUserDataHoldsEverythingAtZeroAndMapPointsAreSaved()
    {
        var userData = new UserData();
        // A new UserData has one entry per item config and one per adventurer config, all at 0.
        Assert.Equal(Singleton<CfgController>.Instance.ItemCfgs.Keys, userData.packeageData.Keys);
        Assert.Equal(Singleton<CfgController>.Instance.RiskerCfgs.Keys, userData.armyData.Keys);
        Assert.All(userData.packeageData.Values.Concat(userData.armyData.Values), amount => Assert.Equal(0, amount));
        // The map key joins the first three numbers with commas, so (1, 2, 3) is stored under
        // "1,2,3" with value 1.
        UnitySingleton<DataManager>.Instance.SaveMapData(1, 2, 3, 1);
        Assert.Equal(1, User.MapData["1,2,3"]);
    }

    [Fact]
    public void RetreatAsksFirstAndCostsAtMostOneAdventurer()
    {
        Type("Room1", "Fright_btn", "Break_btn");
        // Break_btn first shows a confirmation titled 提示. Exit_btn cancels it, and the fight is
        // still running afterwards.
        Assert.Contains("Title_txt: 提示", scene.Texts());
        Type("Exit_btn");
        Assert.False(TataGai.ResAccess_Script.gameObject.activeSelf);
        Assert.True(Fight.gameObject.activeSelf && Fight.onReading);
        Type("Break_btn", "Enter_btn");
        Assert.False(TataGai.FrigorLeaveScript.gameObject.activeSelf);
        Assert.False(Fight.gameObject.activeSelf);
        Assert.InRange(User.DeathRis.Count, 0, 1);
        // The party here has two adventurers, so the army total is 2 minus the dead: 2 with no
        // death, 1 with one.
        Assert.Equal(2 - User.DeathRis.Count, User.armyData["1"] + User.armyData["2"]);
    }

    [Fact]
    public void LeavingARoomStartsItAgainFromItsFirstMonster()
    {
        WinFirstFight();
        Assert.Equal(1, scene.Points[0].MonIDindex);
        Type("Leave_btn");
        // Leaving resets the point to index 0, and its label shows the first monster again.
        Assert.Equal(0, scene.Points[0].MonIDindex);
        Assert.Contains("Room1: 史莱姆", scene.Texts());
        Assert.False(TataGai.FrigorLeaveScript.gameObject.activeSelf);
    }

    [Fact]
    public void DropsMoveIntoTheBagOneAtATimeAndGoldAllAtOnce()
    {
        WinFirstFight();
        var drops = TataGai.FallingViewScript.transform;
        // Drop buttons are ordered with gold as child 0 and fish as child 1.
        var gold = drops.GetChild(0).GetComponent<BtnData_script>().item;
        var fish = drops.GetChild(1).GetComponent<BtnData_script>().item;
        var fishAmount = fish.Amount;
        Assert.InRange(gold.Amount, 1, 9);
        Assert.InRange(fishAmount, 1, 9);
        var goldAmount = (int)gold.Amount;
        Type("金币X" + goldAmount, "鱼干X" + fishAmount);
        // Clicking gold moves its whole amount into item "1" at once. Clicking fish moves a single
        // unit into the bag.
        Assert.Equal(goldAmount, User.packeageData["1"]);
        Assert.Equal(fishAmount - 1, fish.Amount);
        Assert.Equal(1, Switch.BagRAM);
        Assert.Equal(1, Switch.BagItems.Single(item => item.Id == "4").Amount);

        // With BagRAM at BagROM the bag is full, so the click is refused with a tip and the stack
        // keeps its amount.
        Switch.BagRAM = Switch.BagROM;
        Type("鱼干X" + fish.Amount);
        Assert.Contains("Tips_txt: 超出背包容量", scene.Texts());
        Assert.Equal(fishAmount - 1, fish.Amount);
    }

    [Fact]
    public void PickingUpTakesAllThatFitsAndClearsSpentStacks()
    {
        WinFirstFight();
        var drops = TataGai.FallingViewScript.transform;
        var goldAmount = (int)drops.GetChild(0).GetComponent<BtnData_script>().item.Amount;
        var fish = drops.GetChild(1).GetComponent<BtnData_script>().item;
        var fishAmount = fish.Amount;
        // This leaves room for exactly one unit.
        Switch.BagRAM = Switch.BagROM - 1;
        Type("PickingUp_btn");
        Assert.Equal(goldAmount, User.packeageData["1"]);
        Assert.Equal(Switch.BagROM, Switch.BagRAM);
        Assert.Equal(fishAmount - 1, fish.Amount);
        // The emptied gold button is removed, and so is the fish button if its stack had one unit:
        // with fishAmount 1 no child is left, otherwise one is.
        Assert.Equal(fishAmount > 1 ? 1 : 0, drops.childCount);
    }

    [Fact]
    public void ClickingABagItemPutsOneUnitBackOntoItsStack()
    {
        WinFirstFight();
        var drops = TataGai.FallingViewScript.transform;
        var fish = drops.GetChild(1).GetComponent<BtnData_script>().item;
        var fishAmount = fish.Amount;
        Type("鱼干X" + fishAmount, "BagBtn");
        // Clicking the bag entry returns the unit to its stack, which is back at its full amount
        // and keeps both buttons. The bag view is then empty and BagRAM is 0.
        Assert.Equal(fishAmount, fish.Amount);
        Assert.Equal(2, drops.childCount);
        Assert.Equal(0, Switch.BagRAM);
        Assert.Equal(0, TataGai.BagsViewScript.transform.childCount);
    }

    [Fact]
    public void TheCemeteryRevivesForItsCostOrBuries()
    {
        User.DeathRis.AddRange(new[] { "1", "2" });
        User.packeageData["1"] = 90;
        Type("Cemetery", "Fright_btn");
        Assert.Subset(scene.Texts().ToHashSet(), new[] { "Dearis: 剑士", "Dearis: 弓手", "Redo_btn: 金币-100" }.ToHashSet());
        Type("Redo_btn");
        // Reviving costs 100 gold, so 90 is refused and nothing changes.
        Assert.Contains("Tips_txt: 金币数量不足", scene.Texts());
        Assert.Equal(90, User.packeageData["1"]);
        Assert.Equal(2, User.DeathRis.Count);

        User.packeageData["1"] = 150;
        Type("Redo_btn");
        // 150 − 100 leaves 50, revives the first dead adventurer, "1", and leaves only "2" dead.
        Assert.Equal(50, User.packeageData["1"]);
        Assert.Equal(2, User.armyData["1"]);
        Assert.Equal(new[] { "2" }, User.DeathRis);

        User.packeageData["4"] = 1;
        Type("Redo_btn");
        Assert.Equal(1, User.packeageData["4"]);
        // With 50 gold left the revive is refused again, and item "4" is untouched.
        Assert.Equal(new[] { "2" }, User.DeathRis);

        Type("Die_btn");
        Assert.Empty(User.DeathRis);
        Assert.Equal(60, User.packeageData["1"]);
        // Burying the last dead adventurer adds 10 gold (50 to 60) and one unit of item "4" (1 to
        // 2), then clears the cemetery list.
        Assert.Equal(2, User.packeageData["4"]);
        Assert.Equal(0, TataGai.cemetery_Script.transform.childCount);
    }

    [Fact]
    public void TheShopPointShowsTheShop()
    {
        Type("Shop", "Fright_btn");
        Assert.Contains("Shops_txt: 商店", scene.Texts());
    }

    [Fact]
    public void TheEvacuationPointCarriesTheBagHome()
    {
        Switch.BagItems.Add(new BagItem("4", "鱼干", 3));
        Switch.BagRAM = 3;
        Type("Evacuation", "Fright_btn");
        // Evacuating moves the bag's three fish into item "4" and empties the bag.
        Assert.Equal(3, User.packeageData["4"]);
        Assert.Empty(Switch.BagItems);
        Assert.Equal(0, Switch.BagRAM);
    }

    [Fact]
    public void Monster60OffersItem112ToHalveItsAttack()
    {
        User.packeageData["112"] = 1;
        Type("Room60", "Fright_btn");
        // Holding item 112 shows an offer before the fight panel opens.
        Assert.True(TataGai.ResAccess_Script.gameObject.activeSelf);
        Assert.False(Fight.gameObject.activeSelf);
        Type("Enter_btn");
        Assert.True(Fight.gameObject.activeSelf);
        Assert.Equal(0, User.packeageData["112"]);
        // Accepting uses up the item and sets DeaATK to 50.
        Assert.Equal(50, Fight.DeaATK);

        User.packeageData["112"] = 1;
        Type("Leave_btn", "Room60", "Fright_btn", "Exit_btn");
        Assert.True(Fight.gameObject.activeSelf);
        Assert.Equal(1, User.packeageData["112"]);
        // Declining with Exit_btn keeps the item. DeaATK is 0 in this new fight, so the earlier 50
        // did not carry over.
        Assert.Equal(0, Fight.DeaATK);
    }
}
