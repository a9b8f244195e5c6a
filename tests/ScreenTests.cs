/*
 * Checks the app's screens end to end through their prefabs. Covered are the message box for plain
 * and input prompts, the error shown when a send fails, and the registration screen's activation
 * exchange. Also covered are the games menu's paging, sound and close buttons, the setup controls
 * built from a game's Setup element, and changing the stored address. Each test runs frames by
 * hand. It compares what the app sends the peer with the expected commands, and the widgets'
 * texts, colors and active states with the expected view.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : AppTest
{
    /// <summary>
    /// A plain box keeps its title, text, icons and buttons under Form; an input prompt keeps them
    /// under InputForm.
    /// </summary>
    const string Form = "MessageBoxError/Form/", InputForm = "MessageBoxError/InputForm/";

    [Fact]
    public void MessageBoxShowsItsKindAndAnswers()
    {
        var answer = "";
        MessageBox.Show(MessageBox.MessageBoxType.Warning, "Текст", MessageBox.MessageBoxButtons.YesNo, () => answer = "ok", () => answer = "cancel");
        var box = Root("MessageBox(Clone)");
        Assert.Equal("Warning", Get<Text>(box, Form + "Text").text);
        Assert.Equal("Текст", Get<Text>(box, Form + "MessageText").text);
        // Only the icon for the box's kind is active.
        Assert.False(box.transform.Find(Form + "ErrorIcon").gameObject.activeSelf);
        Assert.True(box.transform.Find(Form + "WarningIcon").gameObject.activeSelf);
        // The same two buttons, RepeatButton and ExitButton, are relabelled for each button set:
        // Yes and No here, OK for OkCancel, and Retry for an error.
        Assert.Equal("Yes", Get<Text>(box, Form + "RepeatButton/Text").text);
        Assert.Equal("No", Get<Text>(box, Form + "ExitButton/Text").text);
        Click(box, Form + "RepeatButton");
        // The answer is checked after a frame, by which time the box must also be gone.
        Frames();
        Assert.Equal("ok", answer);
        Assert.False(box);

        MessageBox.ShowInput("Параметры", "Адрес", Ip, MessageBox.MessageBoxButtons.OkCancel, text => answer = text, () => answer = "cancel");
        box = Root("MessageBox(Clone)");
        Assert.Equal("Параметры", Get<Text>(box, InputForm + "Text").text);
        Assert.Equal("OK", Get<Text>(box, InputForm + "RepeatButton/Text").text);
        // The field is overwritten before OK, so the callback gets the typed text rather than the
        // default Ip.
        Get<InputField>(box, InputForm + "InputField").text = "10.0.0.1";
        Click(box, InputForm + "RepeatButton");
        // No frame is needed here, because the OK callback has already run by the time the click
        // returns.
        Assert.Equal("10.0.0.1", answer);

        MessageBox.ShowInput("Параметры", "Адрес", Ip, MessageBox.MessageBoxButtons.OkCancel, text => answer = text, () => answer = "cancel");
        box = Root("MessageBox(Clone)");
        Click(box, InputForm + "ExitButton");
        Frames();
        Assert.Equal("cancel", answer);
        Assert.False(box);
    }

    [Fact]
    public void FailedSendShowsAnErrorWhoseRetrySendsAgain()
    {
        // 70000 bytes exceed the largest UDP payload, so the send fails and the app shows an error
        // box.
        UDPConnection.Send(Ip, new string('x', 70000));
        var box = Root("MessageBox(Clone)");
        Assert.Equal("Error", Get<Text>(box, Form + "Text").text);
        Assert.True(box.transform.Find(Form + "ErrorIcon").gameObject.activeSelf);
        Assert.Equal("Retry", Get<Text>(box, Form + "RepeatButton/Text").text);
        // Retry sends the same text again, which fails again, so the old box closes and a new
        // error box replaces it.
        Click(box, Form + "RepeatButton");
        Frames();
        Assert.False(box);
        Assert.NotNull(Root("MessageBox(Clone)"));
    }

    [Fact]
    public void ActivationAnswersLeadToTheFormOrTheMenu()
    {
        Connect();
        var screen = UnityEngine.Object.Instantiate(Prefabs.RegistrationScreenPref);
        Frames();
        Assert.Equal("#getactivation", Next());
        // The answer needactivation shows the key form and hides RefreshButton.
        Reply("#activation|needactivation");
        Assert.True(screen.transform.Find("Form").gameObject.activeSelf);
        Assert.False(screen.transform.Find("RefreshButton").gameObject.activeSelf);

        // The answer ok closes the screen and opens the menu.
        Reply("#activation|ok");
        Assert.False(screen);
        Assert.NotNull(Root("Menu(Clone)"));
    }

    [Fact]
    public void RefusedActivationShowsTheErrorAndCancelQuits()
    {
        Connect();
        var screen = UnityEngine.Object.Instantiate(Prefabs.RegistrationScreenPref);
        Frames();
        Assert.Equal("#getactivation", Next());
        // Frame time reaches 60.05 s with no second request, then 70.05 s with one. So the request
        // repeats after more than 60.05 s and no later than 70.05 s of frame time.
        Frames(12, 5);
        NothingSent();
        Frames(2, 5);
        Assert.Equal("#getactivation", Next());

        // An error answer shows its text in a box; Repeat closes the box and leaves the key form
        // open.
        Reply("#activation|error|Ключ устарел");
        var box = Root("MessageBox(Clone)");
        Assert.Equal("Ключ устарел", Get<Text>(box, Form + "MessageText").text);
        Click(box, Form + "RepeatButton");
        Assert.True(screen.transform.Find("Form").gameObject.activeSelf);

        // The quitting handler is attached only around the Exit click, so the test sees the quit
        // without leaving a handler behind for later tests.
        var quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Reply("#activation|error|Ключ устарел");
        Click(Root("MessageBox(Clone)"), Form + "ExitButton");
        Application.quitting -= onQuit;
        // Exit sends #cancelreg first, then #closeconnection.
        Assert.Equal("#cancelreg", Next());
        Assert.Equal("#closeconnection", Next());
        Assert.True(quit);
    }

    [Fact]
    public void AddressPromptReturnsOncePerWait()
    {
        // The connection is made with no address stored, so the screen has to ask for one.
        new GameObject("UDPConnection").AddComponent<UDPConnection>();
        UnityEngine.Object.Instantiate(Prefabs.RegistrationScreenPref);
        // Twenty frames of 5 s make 100 s of frame time. Exactly two unanswered prompts pile up,
        // so the prompt returns once per waiting period rather than every frame.
        Frames(20, 5);
        Assert.Equal(2, SceneManager.GetActiveScene().GetRootGameObjects().Count(root => root.name == "MessageBox(Clone)"));
    }

    [Fact]
    public void RegistrationSendsThePastedKey()
    {
        Connect();
        var screen = UnityEngine.Object.Instantiate(Prefabs.RegistrationScreenPref);
        Frames();
        Assert.Equal("#getactivation", Next());
        // Paste copies the system clipboard into KeyField.
        GUIUtility.systemCopyBuffer = "KEY-1";
        Click(screen, "Form/PasteButton");
        Assert.Equal("KEY-1", Get<InputField>(screen, "Form/KeyField").text);
        Click(screen, "Form/SendButton");
        Assert.Equal("#registration|KEY-1", Next());

        // With the address cleared, Send first asks for one; after OK, the registration goes out
        // with the same key.
        PlayerPrefs.DeleteAll();
        Click(screen, "Form/SendButton");
        var box = Root("MessageBox(Clone)");
        Get<InputField>(box, InputForm + "InputField").text = Ip;
        Click(box, InputForm + "RepeatButton");
        Assert.Equal("#registration|KEY-1", Next());
    }

    [Fact]
    public void MenuShowsTheGamesInPagesOfFour()
    {
        // Nine empty setups give the games Игра 0 to Игра 8. With four per page, the pages hold
        // 0–3, 4–7 and 8.
        var menu = OpenMenu(new string[9]);
        Assert.Equal("Игры", Get<TextMeshProUGUI>(menu, "Title").text);
        Assert.Equal(new[] { "Игра 0", "Игра 1", "Игра 2", "Игра 3" }, Page(menu));
        // Prev from the first page wraps to the last. Next from the last wraps to the first, and a
        // second Next reaches the middle page.
        Click(menu, "PrevButton");
        Assert.Equal(new[] { "Игра 8" }, Page(menu));
        Click(menu, "NextButton");
        Click(menu, "NextButton");
        Assert.Equal(new[] { "Игра 4", "Игра 5", "Игра 6", "Игра 7" }, Page(menu));

        // A new, empty list while the menu is open makes it ask for #getsound and then for
        // #getgames again.
        Reply("#games|<Root><Title><Ru>Игры</Ru></Title><Games/></Root>");
        Assert.Equal("#getsound", Next());
        Assert.Equal("#getgames", Next());

        // Once the menu is destroyed, a list reply triggers no request.
        UnityEngine.Object.Destroy(menu);
        Frames();
        Reply("#games|<Root><Title><Ru>Игры</Ru></Title><Games/></Root>");
        NothingSent();
    }

    [Fact]
    public void PageTurnedBeforeTheListArrivesShowsTheFirstPage()
    {
        Connect();
        var menu = UnityEngine.Object.Instantiate(Prefabs.MenuPref);
        Frames();
        Assert.Equal("#getgames", Next());
        Assert.Equal("#getgames", Next());
        // Turning the page before any list exists must still leave the single game of the arriving
        // list on view.
        Click(menu, "NextButton");
        Frames();
        Reply("#games|<Root><Title><Ru>Игры</Ru></Title><Games><Game><Name><Ru>Игра</Ru></Name></Game></Games></Root>");
        Assert.Equal("#getsound", Next());
        Assert.Equal(new[] { "Игра" }, Page(menu));
    }

    [Fact]
    public void SoundButtonMutesAndCloseAsksFirst()
    {
        var menu = OpenMenu("");
        var sound = Get<Button>(menu, "SoundButton");
        // Muting sends 0 and grays the button; unmuting sends 1 and restores its color; a
        // #sound_mute|true from the peer grays it again.
        sound.onClick.Invoke();
        Assert.Equal("#sound_mute|0", Next());
        Assert.Equal(Color.gray, sound.targetGraphic.color);
        sound.onClick.Invoke();
        Assert.Equal("#sound_mute|1", Next());
        Assert.NotEqual(Color.gray, sound.targetGraphic.color);
        Reply("#sound_mute|true");
        Assert.Equal(Color.gray, sound.targetGraphic.color);

        // Closing asks Yes or No first, and Yes sends closeapp without a leading #.
        Click(menu, "CloseAppButton");
        var box = Root("MessageBox(Clone)");
        Assert.Equal("Yes", Get<Text>(box, Form + "RepeatButton/Text").text);
        Click(box, Form + "RepeatButton");
        Assert.Equal("closeapp", Next());
    }

    [Fact]
    public void TapStartsTheGameAndOpensItsControls()
    {
        // Game 0 has an empty setup and opens no panel. Game 1's Setup holds an unknown element,
        // which is skipped, leaving a Button clone and a Toggle clone in that order.
        var menu = OpenMenu("", "<Setup><Button title=\"Пуск\" command_id=\"#game:go\"/><Unknown/><Toggle title=\"Дым\" command_id=\"#game:smoke\"/></Setup>");
        Tap(menu, 0);
        Assert.Equal("#startgame|S0|a0", Next());
        Assert.Null(menu.transform.Find("UniversalGameSetup(Clone)"));

        Tap(menu, 1);
        Assert.Equal("#startgame|S1|a1", Next());
        var panel = menu.transform.Find("UniversalGameSetup(Clone)").gameObject;
        var form = panel.transform.Find("Form");
        Assert.Equal(new[] { "Button(Clone)", "Toggle(Clone)" }, Enumerable.Range(0, form.childCount).Select(i => form.GetChild(i).name));
        Click(panel, "CloseButton");
        Frames();
        Assert.False(panel);
    }

    [Fact]
    public void SetupControlsSendTheirCommands()
    {
        // The power slider's title formats its value into {0}. The brightness slider gives no min,
        // max or placeholder.
        var menu = OpenMenu("<Setup><Button title=\"Пуск\" command_id=\"#game:go\"/>"
            + "<Slider title=\"Сила {0}\" command_id=\"#game:power\" min=\"1\" max=\"10\" value=\"5\"/>"
            + "<Slider title=\"Яркость\" command_id=\"#game:bright\" value=\"0.5\"/>"
            + "<Toggle title=\"Дым\" command_id=\"#game:smoke\" value=\"true\"/>"
            + "<ToggleGroup title=\"Лава\" command_id=\"#game:lava\"><Item id=\"red\" value=\"true\"/><Item id=\"blue\"/></ToggleGroup></Setup>");
        Tap(menu, 0);
        Assert.Equal("#startgame|S0|a0", Next());
        Frames();
        // Building the controls with their initial values sends nothing.
        NothingSent();
        var form = menu.transform.Find("UniversalGameSetup(Clone)/Form");
        GameObject Control(int index) => form.GetChild(index).gameObject;

        Click(Control(0), "Button");
        Assert.Equal("#game:go", Next());
        Assert.Equal("Сила 5", Get<TextMeshProUGUI>(Control(1), "Label").text);
        // 7.4 lies within 1 to 10 and comes back as 7, both on the wire and in the label, so this
        // slider keeps whole numbers; the brightness slider below sends 0.25 unrounded.
        Get<Slider>(Control(1), "Slider").value = 7.4f;
        Assert.Equal("#game:power|7", Next());
        Assert.Equal("Сила 7", Get<TextMeshProUGUI>(Control(1), "Label").text);
        Get<Slider>(Control(2), "Slider").value = 0.25f;
        Assert.Equal("#game:bright|0.25", Next());
        Get<Toggle>(Control(3), "Toggle").isOn = false;
        Assert.Equal("#game:smoke|False", Next());
        // Switching the group from red to blue reports red off before blue on, each as
        // command|id|state.
        Control(4).transform.Find("Group").GetChild(1).GetComponentInChildren<Toggle>().isOn = true;
        Assert.Equal("#game:lava|red|False", Next());
        Assert.Equal("#game:lava|blue|True", Next());
    }

    [Fact]
    public void NewAddressIsStoredAndTheConnectionRestarts()
    {
        PlayerPrefs.SetString("ip", "127.0.0.2");
        new GameObject("UDPConnection").AddComponent<UDPConnection>();
        var menu = UnityEngine.Object.Instantiate(Prefabs.MenuPref);
        Frames();
        Click(menu, "AddressButton");
        var box = Root("MessageBox(Clone)");
        Assert.Equal("127.0.0.2", Get<InputField>(box, InputForm + "InputField").text);
        Get<InputField>(box, InputForm + "InputField").text = Ip;
        Click(box, InputForm + "RepeatButton");
        Frames();
        Assert.Equal(Ip, PlayerPrefs.GetString("ip"));
        // After OK the new address is stored, and a #closeconnection reaches the peer at that
        // address.
        Assert.Equal("#closeconnection", Next());
        // The menu still reacts to a message from the peer, so it receives on the restarted
        // connection.
        Reply("#sound_mute|true");
        Assert.Equal(Color.gray, Get<Button>(menu, "SoundButton").targetGraphic.color);

        var screen = UnityEngine.Object.Instantiate(Prefabs.RegistrationScreenPref);
        Click(screen, "AddressButton");
        Get<InputField>(Root("MessageBox(Clone)"), InputForm + "InputField").text = "127.0.0.3";
        Click(Root("MessageBox(Clone)"), InputForm + "RepeatButton");
        // The registration screen's address button also stores the new address on OK, with no
        // frame in between.
        Assert.Equal("127.0.0.3", PlayerPrefs.GetString("ip"));
    }

    static string[] Page(GameObject menu)
    {
        // Two frames let the menu redraw the grid before its labels are read.
        Frames(2);
        var grid = menu.transform.Find("Grid");
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponentInChildren<Text>().text).ToArray();
    }
}
