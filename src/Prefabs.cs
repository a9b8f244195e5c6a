/*
 * Builds the app's UI prefabs in code: each field's build action adds a screen's script, makes
 * children by slash path, and wires their controls either to the script's methods or to its
 * private fields through Inspector.Set. Node walks or creates a path, and Add puts a new component
 * at its end; Btn, Slide and Choice use Add to make labelled buttons, sliders and toggle groups.
 * Control and Panel wrap two repeated shapes: a control script with its label, and a setup panel
 * ending in a Close button. Fields are initialised in written order, so a prefab that reads
 * another must stay below it.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The app's prefabs, laid out in code; each is made when this class is first used.
/// </summary>
public static class Prefabs
{
    public static readonly GameObject MessageBoxPref = new GameObject("MessageBox", go =>
    {
        // box is the component added in this run of the action, and the action runs again for each
        // copy Instantiate makes, so a copy's buttons call that copy's own MessageBox.
        var box = go.AddComponent<MessageBox>();
        // The second pass finds the MessageBoxError made by the first and puts InputForm beside
        // Form under it, each with the same children.
        foreach (var form in new[] { "MessageBoxError/Form", "MessageBoxError/InputForm" })
        {
            // Each form is switched off and stays off when Instantiate activates a copy's root,
            // because the copy is built by this same action.
            Node(go, form).SetActive(false);
            Add<Image>(go, form + "/ErrorIcon");
            Add<Image>(go, form + "/WarningIcon");
            Add<Text>(go, form + "/Text");
            Add<Text>(go, form + "/MessageText");
            Btn(go, form + "/RepeatButton", "", box.OkClick);
            Btn(go, form + "/ExitButton", "", box.OkCancel);
        }
        Add<InputField>(go, "MessageBoxError/InputForm/InputField");
    });

    /// <summary>
    /// Each control prefab puts its control on a child named like the prefab and stores it in the
    /// script field named by the second argument: SliderPref's Slider sits on Slider/Slider and
    /// goes to the slider field.
    /// </summary>
    public static readonly GameObject SandboxTogglePref = Control<SandboxToggle, Toggle>("SandboxToggle", "toggle");
    public static readonly GameObject ButtonPref = Control<SetupButton, Button>("Button", "btn");
    public static readonly GameObject SliderPref = Control<SetupSlider, Slider>("Slider", "slider");
    public static readonly GameObject TogglePref = Control<SetupToggle, Toggle>("Toggle", "toggle");

    public static readonly GameObject ToggleGroupPref = new GameObject("ToggleGroup", go =>
    {
        var script = go.AddComponent<SetupToggleGroup>();
        Inspector.Set(script, "title", Add<TextMeshProUGUI>(go, "Title"));
        Inspector.Set(script, "group", Add<ToggleGroup>(go, "Group"));
        // This is the component on the SandboxTogglePref prefab itself, which must be declared
        // above or it is still null here.
        Inspector.Set(script, "togglePref", SandboxTogglePref.GetComponent<SandboxToggle>());
    });

    public static readonly GameObject UniversalGameSetupPref = new GameObject("UniversalGameSetup", go =>
    {
        var script = go.AddComponent<UniversalGameSetup>();
        Inspector.Set(script, "goToMenuBtn", Btn(go, "CloseButton", "В меню"));
        Inspector.Set(script, "formParent", Node(go, "Form").transform);
        // Each prefab gives its SetupObject component; any prefab whose script is not a
        // SetupObject leaves null in the array.
        Inspector.Set(script, "ui_prefabs", new[] { ButtonPref, SliderPref, TogglePref, ToggleGroupPref }.Select(p => p.GetComponent<SetupObject>()).ToArray());
    });

    /// <summary>
    /// The MenuButton is added to the root while Btn's arguments are worked out, before Btn makes
    /// the child Button, and its OnClick becomes that button's listener.
    /// </summary>
    public static readonly GameObject MenuButtonPref = new GameObject("MenuButton", go => Btn(go, "Button", "", go.AddComponent<MenuButton>().OnClick));

    public static readonly GameObject MenuPref = new GameObject("Menu", go =>
    {
        var menu = go.AddComponent<Menu>();
        Inspector.Set(menu, "tmp_titleText", Add<TextMeshProUGUI>(go, "Title"));
        Inspector.Set(menu, "menuGrid", Node(go, "Grid").transform);
        Inspector.Set(menu, "buttonPref", MenuButtonPref.GetComponent<MenuButton>());
        Btn(go, "PrevButton", "<", menu.LoadPrevMenuGames);
        Btn(go, "NextButton", ">", menu.LoadNextMenuGames);
        // SoundButton and CloseAppButton get no listener here, unlike the buttons around them;
        // instead they go to Menu's fields.
        Inspector.Set(menu, "soundBtn", Btn(go, "SoundButton", "Звук"));
        Inspector.Set(menu, "closeAppBtn", Btn(go, "CloseAppButton", "Выключить"));
        Btn(go, "WizardButton", "Настройка", menu.LoadWizard);
        Btn(go, "AddressButton", "Адрес песочницы", menu.SetIP);
    });

    public static readonly GameObject RegistrationScreenPref = new GameObject("RegistrationScreen", go =>
    {
        var screen = go.AddComponent<RegistrationFormScreen>();
        // These fields are public and set directly; gameMenuPref gets the MenuPref prefab, not a
        // copy.
        screen.gameMenuPref = MenuPref;
        screen.refreshButton = Btn(go, "RefreshButton", "Проверить активацию", screen.GetActivationInfo).gameObject;
        screen.form = Node(go, "Form");
        screen.form.SetActive(false);
        Add<Text>(go, "Form/Text").text = "Введите ключ активации";
        screen.textField = Add<InputField>(go, "Form/KeyField");
        Btn(go, "Form/SendButton", "Отправить", screen.SendRegistration);
        Btn(go, "Form/PasteButton", "Вставить", screen.PasteFromClipboard);
        Btn(go, "AddressButton", "Адрес песочницы", screen.SetIP);
    });

    /// <summary>
    /// Panel adds the BallsSetup script, runs this action with it, then adds a Close button; the
    /// prefab is named after the type.
    /// </summary>
    public static readonly GameObject BallsSetupPref = Panel<BallsSetup>((go, panel) =>
    {
        // Every toggle calls SetSpeed with its own new state, so the method gets a bool but not
        // which option changed; the second label starts on.
        Choice(go, "GroupForms/ToggleSpeed", panel.SetSpeed, "Медленнее", "Норма", "Быстрее");
        Choice(go, "GroupForms/ToggleBorderColor", panel.BorderChangeColorTime, "15 сек", "8 сек", "5 сек");
        Slide(go, "GroupForms/SizeSlider", panel.SetSize);
        Btn(go, "StartButton", "Начать", panel.StartGame);
    });

    public static readonly GameObject ButterflyHillSetupPref = Panel<ButterflyHillSetup>((go, panel) =>
    {
        Choice(go, "GroupForms/ToggleSpeed", panel.SetSpeed, "Медленно", "Норма", "Быстро");
        Choice(go, "GroupForms/ToggleCount", panel.SetCount, "2", "4", "6", "8", "10");
        Choice(go, "GroupForms/TogglePointCount", panel.SetPointsCount, "1", "2", "3", "4", "5");
        Btn(go, "StartButton", "Начать", panel.StartGame);
    });

    public static readonly GameObject CnDSetupPref = Panel<CnDSetup>((go, panel) =>
    {
        Add<TextMeshProUGUI>(go, "GroupCnD/SpeedText").text = "Скорость игры 60 сек";
        Slide(go, "GroupCnD/TimeSlider", panel.SetGameTime);
        Btn(go, "StartButton", "Начать", panel.StartGame);
    });

    public static readonly GameObject FormsSetupPref = Panel<FormsSetup>((go, panel) => Btn(go, "NextButton", "Следующая фигура", panel.NextForm));

    public static readonly GameObject FrostSetupPref = Panel<FrostSetup>((go, panel) =>
        Choice(go, "GroupFrost/ToggleSpeeds", panel.SetSpeed, "Слабый", "Норма", "Сильный", "Очень сильный"));

    public static readonly GameObject GroundDepthSetupPref = Panel<GroundDepthSetup>((go, panel) =>
    {
        Add<TextMeshProUGUI>(go, "GroupGround/WaterText").text = "Уровень воды";
        Slide(go, "GroupGround/WaterSlider", panel.SetWaterDepth);
        Add<TextMeshProUGUI>(go, "GroupGround/TopText").text = "Высота";
        Slide(go, "GroupGround/TopSlider", panel.SetTopDepth);
    });

    public static readonly GameObject NightAndDaySetupPref = Panel<NightAndDaySetup>((go, panel) => Slide(go, "GroupNightAndDay/Slider", panel.SetTopDepth));

    public static readonly GameObject SizeGridSetupPref = Panel<SizeGridSetup>((go, panel) => Slide(go, "GroupGrid/Slider", panel.SetTopDepth));

    public static readonly GameObject TDSetupPref = Panel<TDSetup>((go, panel) =>
    {
        Add<TextMeshProUGUI>(go, "GroupTD/SpeedText").text = "Время игры 60 сек.";
        Slide(go, "GroupTD/TimeSlider", panel.SetGameTime);
        Add<TextMeshProUGUI>(go, "GroupTD/DamageText").text = "Наносимый урон противником 0.5 ед.";
        Slide(go, "GroupTD/DamageSlider", panel.SetDamage);
        Choice(go, "GroupTD/ToggleDifficlity", panel.SetDifficlity, "Легко", "Норма", "Сложно");
        Btn(go, "StartButton", "Начать", panel.StartGame);
    });

    public static readonly GameObject TimeOfYearSetupPref = Panel<TimeOfYearSetup>((go, panel) =>
    {
        Add<TextMeshProUGUI>(go, "GroupTimeOfYear/MounthText").text = "Месяц";
        Slide(go, "GroupTimeOfYear/MounthSlider", panel.SetMounth);
        Choice(go, "GroupTimeOfYear/ToggleSpeeds", panel.SetSpeed, "Медленно", "Норма", "Быстро", "Очень быстро");
        var pause = Add<Toggle>(go, "GroupTimeOfYear/PauseToggle");
        Add<Text>(pause.gameObject, "Label").text = "Пауза";
        pause.onValueChanged.AddListener(panel.Pause);
    });

    /// <summary>
    /// The object at path under root, made where missing.
    /// </summary>
    static GameObject Node(GameObject root, string path)
    {
        // Each slash-separated part is looked up among the current node's direct children and made
        // there only when missing, so a repeated path reuses its objects: "Form/Text" after "Form"
        // finds Form and adds only Text.
        var node = root;
        foreach (var part in path.Split('/'))
        {
            var child = node.transform.Find(part);
            if (child == null)
            {
                child = new GameObject(part).transform;
                child.SetParent(node.transform);
            }
            node = child.gameObject;
        }
        return node;
    }

    /// <summary>
    /// A new component is added every time, even if the node already has one of that type; only the
    /// objects on the path are reused.
    /// </summary>
    static T Add<T>(GameObject root, string path) where T : Component, new() => Node(root, path).AddComponent<T>();

    static Button Btn(GameObject root, string path, string label, UnityAction onClick = null)
    {
        var button = Add<Button>(root, path);
        // The Image on the button's own object is its target graphic; the label goes to a Text on
        // a child named Text, even when it is empty.
        button.targetGraphic = button.gameObject.AddComponent<Image>();
        Add<Text>(button.gameObject, "Text").text = label;
        // Without onClick the button is returned unwired, for the caller to store or wire.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static void Slide(GameObject root, string path, UnityAction<float> onChange)
    {
        var slider = Add<Slider>(root, path);
        // The start value is set before the listener is added, so onChange is not called with this
        // 0.5.
        slider.value = 0.5f;
        slider.onValueChanged.AddListener(onChange);
    }

    /// <summary>
    /// A toggle group at path/ToggleGroup with one "Toggle (N)" a label; the second is on.
    /// </summary>
    static void Choice(GameObject root, string path, UnityAction<bool> onChange, params string[] labels)
    {
        var group = Add<ToggleGroup>(root, path + "/ToggleGroup");
        for (var i = 0; i < labels.Length; i++)
        {
            var toggle = Add<Toggle>(group.gameObject, "Toggle (" + i + ")");
            Add<Text>(toggle.gameObject, "Label").text = labels[i];
            toggle.group = group;
            // i == 1 turns on only the second toggle, for example "4" of "2","4","6","8","10";
            // with a single label, none starts on.
            toggle.isOn = i == 1;
            toggle.onValueChanged.AddListener(onChange);
        }
    }

    /// <summary>
    /// Inspector.Set looks up both field names on the concrete script type, so TScript needs a
    /// field named by field and one named label.
    /// </summary>
    static GameObject Control<TScript, TControl>(string name, string field) where TScript : MonoBehaviour, new() where TControl : Component, new() =>
        new GameObject(name, go =>
        {
            var script = go.AddComponent<TScript>();
            Inspector.Set(script, field, Add<TControl>(go, name));
            Inspector.Set(script, "label", Add<TextMeshProUGUI>(go, "Label"));
        });

    static GameObject Panel<T>(Action<GameObject, T> build) where T : MonoBehaviour, new() =>
        new GameObject(typeof(T).Name, go =>
        {
            var panel = go.AddComponent<T>();
            build(go, panel);
            // Close is bound by name: CreateDelegate throws if T has no instance method Close that
            // takes no parameters and returns void.
            Btn(go, "CloseButton", "Закрыть", (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), panel, "Close"));
        });
}
