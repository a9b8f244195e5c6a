/*
 * Checks each game's setup panel. A menu with one game whose Setup names a panel prefab is opened
 * and the game is tapped. Then each toggle, slider or button is changed in turn, and the exact
 * command it must send is read back from the peer. Toggles and buttons send at once; slider
 * changes go through UDPConnection's batch, whose state Drag also checks. Every test ends by
 * closing the panel with its CloseButton.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : AppTest
{
    [Fact]
    public void Balls()
    {
        var panel = OpenPanel("BallsSetup");
        Choose(panel, "GroupForms/ToggleSpeed", 0, "#game:ballspeed|0.5");
        Choose(panel, "GroupForms/ToggleBorderColor", 2, "#game:ballbordertime|5");
        Drag(panel, "GroupForms/SizeSlider", 0.7f, "#game:ballsize|0.7");
        Press(panel, "StartButton", "#game:gamestart");
        Close(panel);
    }

    [Fact]
    public void ButterflyHill()
    {
        var panel = OpenPanel("ButterflyHillSetup");
        Choose(panel, "GroupForms/ToggleSpeed", 2, "#game:btfhllmonstspeed|6");
        Choose(panel, "GroupForms/ToggleCount", 4, "#game:btfhllmonstcount|10");
        Choose(panel, "GroupForms/TogglePointCount", 0, "#game:btfhllmonstspawnpts|1");
        Press(panel, "StartButton", "#game:gamestart");
        Close(panel);
    }

    [Fact]
    public void CnD()
    {
        var panel = OpenPanel("CnDSetup");
        Drag(panel, "GroupCnD/TimeSlider", 0.25f, "#game:cndgametime|30");
        Assert.Equal("Скорость игры 30 сек", Get<TextMeshProUGUI>(panel, "GroupCnD/SpeedText").text);
        Press(panel, "StartButton", "#game:cndstart");
        Close(panel);
    }

    [Fact]
    public void Forms()
    {
        var panel = OpenPanel("FormsSetup");
        Press(panel, "NextButton", "#game:nextshape");
        Close(panel);
    }

    [Fact]
    public void Frost()
    {
        var panel = OpenPanel("FrostSetup");
        Choose(panel, "GroupFrost/ToggleSpeeds", 3, "#game:frostspeed|0.2");
        Close(panel);
    }

    [Fact]
    public void GroundDepth()
    {
        var panel = OpenPanel("GroundDepthSetup");
        // The water command carries both slider values. Moving water to 0.3 sends it with the top
        // slider's 0.5; moving top to 0.8 then sends 0.3 with 0.8.
        Drag(panel, "GroupGround/WaterSlider", 0.3f, "#game:water|0.3|0.5");
        Drag(panel, "GroupGround/TopSlider", 0.8f, "#game:water|0.3|0.8");
        Close(panel);
    }

    [Fact]
    public void NightAndDay()
    {
        var panel = OpenPanel("NightAndDaySetup");
        Drag(panel, "GroupNightAndDay/Slider", 0.3f, "#game:setnd|0.3");
        Close(panel);
    }

    [Fact]
    public void SizeGrid()
    {
        var panel = OpenPanel("SizeGridSetup");
        // The expected text is built from the float 1 / 1.071f with default float formatting, so
        // the comparison depends on that formatting rather than on a typed-out decimal.
        Drag(panel, "GroupGrid/Slider", 1, "#game:gridsz|1|" + (1 / 1.071f));
        Close(panel);
    }

    [Fact]
    public void TD()
    {
        var panel = OpenPanel("TDSetup");
        Drag(panel, "GroupTD/TimeSlider", 0.25f, "#game:tdgametime|30");
        Assert.Equal("Время игры 30 сек.", Get<TextMeshProUGUI>(panel, "GroupTD/SpeedText").text);
        Drag(panel, "GroupTD/DamageSlider", 0.8f, "#game:tdstartdamage|0.8");
        Assert.Equal("Наносимый урон противником 0.8 ед.", Get<TextMeshProUGUI>(panel, "GroupTD/DamageText").text);
        Choose(panel, "GroupTD/ToggleDifficlity", 2, "#game:tddifficly|1");
        Press(panel, "StartButton", "#game:tdstart");
        Close(panel);
    }

    [Fact]
    public void TimeOfYear()
    {
        var panel = OpenPanel("TimeOfYearSetup");
        Drag(panel, "GroupTimeOfYear/MounthSlider", 0.4f, "#game:timeyearstime|0.4");
        Assert.Equal("Месяц", Get<TextMeshProUGUI>(panel, "GroupTimeOfYear/MounthText").text);
        Choose(panel, "GroupTimeOfYear/ToggleSpeeds", 0, "#game:timeyearsspeed|0.02");
        Get<Toggle>(panel, "GroupTimeOfYear/PauseToggle").isOn = true;
        // A toggle's state goes out as C#'s bool text, True or False.
        Assert.Equal("#game:timeyearspause|True", Next());
        Close(panel);
    }

    [Fact]
    public void SecondTapClosesThePanelOfTheFirst()
    {
        // Game 0 opens the FormsSetup prefab, and game 1 builds a UniversalGameSetup from its
        // Button. Tapping the other game removes whichever panel is open.
        var menu = OpenMenu("<Setup>FormsSetup</Setup>", "<Setup><Button title=\"Пуск\" command_id=\"#game:go\"/></Setup>");
        Tap(menu, 0);
        var forms = menu.transform.Find("FormsSetup(Clone)").gameObject;
        Tap(menu, 1);
        // Under Unity's object equality a destroyed GameObject converts to false, which is what
        // Assert.False checks here.
        Assert.False(forms);
        var universal = menu.transform.Find("UniversalGameSetup(Clone)").gameObject;
        Tap(menu, 0);
        Assert.False(universal);
    }

    GameObject OpenPanel(string name)
    {
        var menu = OpenMenu("<Setup>" + name + "</Setup>");
        Tap(menu, 0);
        // Tapping starts the game on scene S0 with arg a0.
        Assert.Equal("#startgame|S0|a0", Next());
        Frames();
        // After one more frame the peer has received nothing, so opening a panel sends no settings
        // of its own.
        NothingSent();
        return menu.transform.Find(name + "(Clone)").gameObject;
    }

    void Choose(GameObject panel, string group, int index, string sent)
    {
        // Toggles sit under group/ToggleGroup and are named "Toggle (0)", "Toggle (1)" and so on;
        // index picks one.
        Get<Toggle>(panel, group + "/ToggleGroup/Toggle (" + index + ")").isOn = true;
        Assert.Equal(sent, Next());
    }

    /// <summary>
    /// A slider change goes out through the batch, which ends after a second without a change.
    /// </summary>
    void Drag(GameObject panel, string slider, float value, string sent)
    {
        // m_sender is read through reflection as the sign of an open batch. It is set right after
        // the change, and it must be null again after 30 frames of 0.05, which is 1.5 seconds of
        // frame time.
        var sender = typeof(UDPConnection).GetField("m_sender", BindingFlags.Static | BindingFlags.NonPublic);
        Get<Slider>(panel, slider).value = value;
        Assert.Equal(sent, Next());
        Assert.NotNull(sender.GetValue(null));
        Frames(30);
        Assert.Null(sender.GetValue(null));
    }

    void Press(GameObject panel, string button, string sent)
    {
        Click(panel, button);
        Assert.Equal(sent, Next());
    }

    static void Close(GameObject panel)
    {
        Click(panel, "CloseButton");
        // The panel only has to be gone after one frame has run.
        Frames();
        Assert.False(panel);
    }
}
