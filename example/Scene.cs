/*
 * Builds the whole game scene in code under one static root GameObject and drives it from typed
 * commands. Build creates the singletons, TataGai's panels and five map-point buttons. Type either
 * runs frames through EngineLoop or clicks a control, and Texts lists what is on screen. Build
 * keeps the root inactive until every field is wired, so Awake, OnEnable and the UnitySingleton
 * registrations run only at the final SetActive(true). After that, each frame calls Update on
 * whatever is active, so a panel's behaviours wake and update from the moment code first shows it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays Unity's part: builds in code the scene that Unity would load, runs its frames and clicks
/// its buttons by name.
/// </summary>
public class Scene
{
    /// <summary>
    /// Simulated seconds per frame; Run turns a duration into a frame count with it, so 1 second is
    /// 50 frames.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// The live scene root, kept across calls so that a second Build can tear the previous scene
    /// down first.
    /// </summary>
    static GameObject root;
    public TataGai_script TataGai;
    /// <summary>The map points: Room1 (two monsters), Room60, Cemetery, Shop, Evacuation.</summary>
    public Room_script[] Points;

    public static Scene Build(bool isTerrScene = false)
    {
        if (root != null)
        {
            Object.Destroy(root);
            // Destroy only queues the old root; Frame(0) processes that queue without advancing
            // Time.time, marking the root destroyed and dropping its behaviours from EngineLoop so
            // that Click and Texts stop finding them.
            EngineLoop.Frame(0);
        }
        root = new GameObject("Scene");
        // Everything below stays inactive while it is assembled; RisSkillName_script's Awake, for
        // one, adds a listener to Skill_btn, which would still be null if Awake ran as soon as the
        // component was added.
        root.SetActive(false);
        // Instantiate templates sit under this inactive holder, so they never wake, update or show
        // up in Click and Texts, while their own GameObjects stay active and so do their copies.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.parent = root.transform;

        // The DataManager is reached through the component just added, because
        // UnitySingleton<DataManager>.Instance is only registered at activation and reading it now
        // would make a second DataManager on a new GameObject.
        var userData = Add<DataManager>("DataManager", root.transform).userData;
        var switchScript = Add<Switch_script>("Switch", root.transform);
        switchScript.BagROM = 10;
        switchScript.EatReHP = 20;
        switchScript.IsTerrScene = isTerrScene;
        var party = new[] { "1", "2" };
        // Party slots 0 and 1 get adventurer configs 1 and 2, and each gains one in armyData,
        // while slots 2 and 3 stay null. The += needs the key, which UserData seeds for every
        // RiskerCfg id, and ReadRiskerCfg throws KeyNotFoundException for an id the table lacks.
        for (int i = 0; i < party.Length; i++)
        {
            switchScript.Riskers[i] = Singleton<CfgController>.Instance.ReadRiskerCfg(party[i]);
            userData.armyData[party[i]] += 1;
        }
        var tips = Add<TipsTextManager>("Tips", root.transform);
        tips.Tips_txt = Add<Text>("Tips_txt", tips.transform);
        var audio = Add<AudioManager>("Audio", root.transform);
        audio.Effect_source = audio.gameObject.AddComponent<AudioSource>();
        // PlayEffectMusic looks clips up by name, so the click sound that the bag buttons play
        // needs a clip named click.
        audio.EffectClips = new[] { new AudioClip { name = "click" } };

        var tataGai = Add<TataGai_script>("TataGai", root.transform);
        var frigorLeave = Panel<FrigorLeave_script>("FrigorLeave", tataGai);
        frigorLeave.ParentScript = tataGai;
        frigorLeave.Envi_txt = Add<Text>("Envi_txt", frigorLeave.transform);
        frigorLeave.MonNumber_txt = Add<Text>("MonNumber_txt", frigorLeave.transform);
        frigorLeave.Describe_txt = Add<Text>("Describe_txt", frigorLeave.transform);
        // Typing the labels 进入 or 离开, or the object names, clicks these two buttons.
        frigorLeave.Fright_btn = Labelled<Button>("Fright_btn", frigorLeave.transform, "进入");
        frigorLeave.Leave_btn = Labelled<Button>("Leave_btn", frigorLeave.transform, "离开");

        var frighting = Panel<Frighting_script>("Frighting", tataGai);
        frighting.ParentScript = tataGai;
        // Frighting's Describe_txt sits on an object named Monster_txt, so Texts lists it under
        // that name.
        frighting.Describe_txt = Add<Text>("Monster_txt", frighting.transform);
        frighting.Break_btn = Labelled<Button>("Break_btn", frighting.transform, "撤退");
        frighting.monsterReading_ = Add<MonsterReading_script>("MonsterReading", frighting.transform);
        frighting.monsterReading_.ParentScript = frighting;
        frighting.monsterReading_.MonsterSkill_slider = Add<Slider>("MonsterSkill_slider", frighting.monsterReading_.transform);
        // With maxValue 2 and Time.deltaTime added every frame, the monster attacks every 2
        // seconds of fight, that is, every 100 frames.
        frighting.monsterReading_.MonsterSkill_slider.maxValue = 2;
        frighting.monsterReading_.MonsterHP_slid = Add<Slider>("MonsterHP_slid", frighting.monsterReading_.transform);
        frighting.RiskerHP_slid = Add<Slider>("RiskerHP_slid", frighting.transform);
        frighting.RiskerHP_txt = Add<Text>("RiskerHP_txt", frighting.transform);
        frighting.risSkillName_s = new RisSkillName_script[4];
        for (int i = 0; i < 4; i++)
        {
            var row = frighting.risSkillName_s[i] = Add<RisSkillName_script>("Risker" + i, frighting.transform);
            row.ParentScript = frighting;
            row.Reading_slid = Add<Slider>("Reading_slid", row.transform);
            // Each adventurer row becomes ready after 1 second, that is, 50 frames.
            row.Reading_slid.maxValue = 1;
            row.Skill_btn = Labelled<Button>("Skill_btn" + i, row.transform, "");
            // Name_txt is the button's own label, so once SetRisker writes the adventurer's name,
            // the row can be clicked by that name.
            row.Name_txt = row.Skill_btn.GetComponentInChildren<Text>();
        }
        frighting.AutoMode_togg = Labelled<Toggle>("AutoMode_togg", frighting.transform, "自动");
        // Auto mode starts on, so rows attack as soon as their bar fills; clicking 自动 or
        // AutoMode_togg turns it off, and rows then wait for their button.
        frighting.AutoMode_togg.isOn = true;
        var eatButton = Labelled<Button>("EatReHP_btn", frighting.transform, "");
        var eat = eatButton.gameObject.AddComponent<EatReHP_btn_script>();
        eat.EatReHP_slider = Add<Slider>("EatReHP_slider", eatButton.transform);
        eat.tataGai_Script = tataGai;
        eat.frighting_Script = frighting;
        eat.FrishAmound_txt = eatButton.GetComponentInChildren<Text>();
        // EatReHP_btn_script's click handler is wired here, and the button's label Text is handed
        // to it as FrishAmound_txt.
        eatButton.onClick.AddListener(eat.EatReHP_btnClick);
        frighting.EatReHPbtn_obj = eatButton.gameObject;
        frighting.MonAnima = Add<Animator>("MonAnima", frighting.transform);
        frighting.MonAniCons = Enumerable.Range(0, 13).Select(i => new RuntimeAnimatorController()).ToArray();
        frighting.RiskerObjScript = Add<Risker_obj_script>("Risker_obj", frighting.transform);

        var fallingView = Panel<FallingView_script>("FallingView", tataGai);
        fallingView.ParentScript = tataGai;
        // FallingBtn and BagBtn are templates under the inactive holder; BagsView_script.ReFiled,
        // for one, copies BagBtn with Instantiate once per stack.
        fallingView.FallingBtn = ItemButton("FallingBtn", prefabs.transform);
        fallingView.PickingUp_btn = Labelled<Button>("PickingUp_btn", frigorLeave.transform, "全部拾取");
        var bagsView = Panel<BagsView_script>("BagsView", tataGai);
        bagsView.BagBtn = ItemButton("BagBtn", prefabs.transform);
        bagsView.fallingView_ = fallingView;
        // The two views point at each other, because a click on a bag button hands the item back
        // through fallingView_.
        fallingView.bagsView_ = bagsView;

        var dialog = Panel<ResAccess_script>("ResAccess", tataGai);
        dialog.Title_txt = Add<Text>("Title_txt", dialog.transform);
        dialog.Content_txt = Add<Text>("Content_txt", dialog.transform);
        // Enter_btn and Exit_btn get their listeners from ResAccess_script.BackSpace, which
        // removes the old ones each time.
        dialog.Enter_btn = Labelled<Button>("Enter_btn", dialog.transform, "确定");
        dialog.Exit_btn = Labelled<Button>("Exit_btn", dialog.transform, "取消");

        var cemetery = Panel<Cemetery_script>("Cemetery", tataGai);
        // Cemetery_script.Show copies this Dearis template once for each entry in DeathRis.
        var dearis = Add<Dearis_script>("Dearis", prefabs.transform);
        dearis.Name_txt = Add<Text>("Dearis", dearis.transform);
        dearis.Redo_btn = Labelled<Button>("Redo_btn", dearis.transform, "");
        dearis.Die_btn = Labelled<Button>("Die_btn", dearis.transform, "");
        cemetery.Dearis_obj = dearis.gameObject;
        var shops = Panel<Shops_script>("Shops", tataGai);
        Add<Text>("Shops_txt", shops.transform).text = "商店";

        // TataGai reaches every panel through these fields, and FrightWin and CloseAnReset touch
        // all of them, so each must be set before a point is opened.
        tataGai.FrigorLeaveScript = frigorLeave;
        tataGai.FrightingScript = frighting;
        tataGai.FallingViewScript = fallingView;
        tataGai.BagsViewScript = bagsView;
        tataGai.ResAccess_Script = dialog;
        tataGai.cemetery_Script = cemetery;
        tataGai.Shops_Script = shops;

        // A map point is a labelled Button under the root rather than under TataGai, so it stays
        // clickable while the panels are hidden; clicking it calls SetLevel(true).
        Room_script Point(string name, float x, BuiType buiType, string monsters = "", string falling = "")
        {
            var button = Labelled<Button>(name, root.transform, "");
            var room = button.gameObject.AddComponent<Room_script>();
            room.ParentScript = tataGai;
            room.Level_txt = button.GetComponentInChildren<Text>();
            // V2 becomes (x, 1) and is copied to Frighting's TriggerV2 when the point opens.
            room.V2 = new Vector2(x, 1);
            room.buiType = buiType;
            // Only fight rooms get the environment text 森林; buildings get an empty one.
            room.ThisType = buiType == BuiType.Null ? "森林" : "";
            // Monsters is a comma list of MonsterCfg IDs fought in order, and Falling is the
            // point's drop string.
            room.eventPoint = new EventPoint { Monsters = monsters, Falling = falling };
            button.onClick.AddListener(() => room.SetLevel(true));
            return room;
        }
        var scene = new Scene { TataGai = tataGai };
        // Room1 holds monster 1, then monster 2, with Falling 5, and Room60 holds only monster 60.
        // The three buildings hold none, so their labels stay empty.
        scene.Points = new[]
        {
            Point("Room1", 1, BuiType.Null, "1,2", "5"),
            Point("Room60", 2, BuiType.Null, "60"),
            Point("Cemetery", 3, BuiType.Cemetery),
            Point("Shop", 4, BuiType.Shops),
            Point("Evacuation", 5, BuiType.DiffusePoint),
        };
        // Activating the root walks the hierarchy depth first, running Awake and OnEnable for each
        // active behaviour, which registers each UnitySingleton. Behaviours on hidden panels wait
        // until their panel is first shown.
        root.SetActive(true);
        foreach (var point in scene.Points)
        {
            // SetLevel(false) only writes each point's label, the name of the monster at
            // MonIDindex 0, and opens nothing.
            point.SetLevel(false);
        }
        return scene;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        // Parenting comes before AddComponent because a GameObject without a parent is active in
        // the hierarchy; adding the component first would run its Awake at once, with its fields
        // still unset, even during Build.
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    static T Panel<T>(string name, TataGai_script tataGai) where T : Component, new()
    {
        var panel = Add<T>(name, tataGai.transform);
        // Panels start hidden; since the root is still inactive, hiding them here calls no
        // OnDisable.
        panel.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>A Button or Toggle whose child 0 is its image and child 1 its Text.</summary>
    static T Labelled<T>(string name, Transform parent, string label) where T : Component, new()
    {
        var labelled = Add<T>(name, parent);
        // Child 0 is an empty Image object and child 1 is the label Text, named like the control
        // so that Texts prints the label under the control's name. GetComponentInChildren passes
        // over the Image, which has no Text, and reaches the label.
        new GameObject("Image").transform.parent = labelled.transform;
        Add<Text>(name, labelled.transform).text = label;
        return labelled;
    }

    static GameObject ItemButton(string name, Transform parent)
    {
        var button = Labelled<Button>(name, parent, "");
        // The template's BtnData_script points at the template's own label; Instantiate remaps
        // that reference, so each copy's SetData writes the copy's label.
        button.gameObject.AddComponent<BtnData_script>().Name_txt = button.GetComponentInChildren<Text>();
        return button.gameObject;
    }

    public void Run(float seconds)
    {
        // The frame count is seconds / FrameTime, rounded: wait 1.5 gives 75 frames, the 0.1
        // seconds after each command gives 5, and a value under 0.01 seconds runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            EngineLoop.Frame(FrameTime);
        }
    }

    /// <summary>A typed line: "wait S" runs S seconds of frames, any other clicks by name; then a few frames.</summary>
    public bool Type(string line)
    {
        var found = true;
        if (line.StartsWith("wait "))
        {
            // float.Parse uses the current culture and throws FormatException for text that is not
            // a number, which Main does not catch.
            Run(float.Parse(line.Substring(5)));
        }
        else
        {
            found = Click(line);
        }
        // The extra frames let a click take effect before Texts is read: Updates run, deferred
        // Destroys remove rebuilt buttons, and TipsTextManager shows queued tips at one per frame.
        Run(0.1f);
        return found;
    }

    /// <summary>Clicks the first active Button or Toggle with that object name or Text.</summary>
    bool Click(string name)
    {
        // Candidates come in creation order among active behaviours, so when two controls share a
        // name or label, the earlier one wins; controls on hidden panels are skipped.
        var hit = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => (b is Button || b is Toggle) && (b.gameObject.name == name || b.GetComponentInChildren<Text>()?.text == name));
        if (hit is Button button)
        {
            button.onClick.Invoke();
        }
        else if (hit is Toggle toggle)
        {
            // A Toggle is flipped by setting isOn rather than through a click event.
            toggle.isOn = !toggle.isOn;
        }
        return hit != null;
    }

    public string[] Texts()
    {
        // Every active, non-empty Text is listed as "name: text" in creation order, including
        // floating battle records while they last.
        return Object.FindObjectsOfType<Text>().Where(text => text.text != "").Select(text => text.gameObject.name + ": " + text.text).ToArray();
    }
}
