// Stand-in for the Unity player: registers the app's scenes, runs the frames, prints the screen as
// text and plays the user's taps from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    static readonly List<Component> controls = new List<Component>();

    public static void Main()
    {
        SceneManager.Scenes["Menu"] = () =>
        {
            new GameObject("UDPConnection").AddComponent<UDPConnection>();
            var main = new GameObject("MainController").AddComponent<MainController>();
            main.RegistrationScreenPref = Prefabs.RegistrationScreenPref;
            main.MenuScreenPref = Prefabs.MenuPref;
        };
        SceneManager.Scenes["SetupWizard"] = () =>
        {
            var wizard = new GameObject("SetupWizard").AddComponent<SetupWizard>();
            var button = new GameObject("MenuButton");
            button.transform.SetParent(wizard.transform);
            button.AddComponent<Button>().onClick.AddListener(wizard.LoadMenu);
        };
        var quit = false;
        Application.quitting += () => quit = true;
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.Add("quit");
        }) { IsBackground = true }.Start();
        SceneManager.LoadScene("Menu");
        var shown = "";
        while (!quit)
        {
            // Each frame advances time by a fixed 0.05 seconds, whatever time really passed; Unity
            // measures deltaTime.
            PlayerLoop.RunFrame(0.05f);
            var screen = new StringBuilder();
            controls.Clear();
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                Describe(root.transform, root.name, screen);
            if (screen.ToString() != shown)
                Console.Write("---- screen ----\n" + (shown = screen.ToString()));
            // The user's taps arrive as typed lines, at most one run per frame, after waiting up
            // to 50 ms.
            if (commands.TryTake(out var command, 50))
                Run(command);
        }
        Environment.Exit(0);
    }

    /// <summary>
    /// One line for each active object that shows a text or a control; controls get the number that commands use.
    /// </summary>
    static void Describe(Transform node, string path, StringBuilder screen)
    {
        if (!node.gameObject.activeSelf)
            return;
        var text = node.GetComponent<Text>()?.text ?? node.GetComponent<TextMeshProUGUI>()?.text;
        if (text != null)
            screen.AppendLine(path + ": " + text);
        var control = new Component[] { node.GetComponent<Button>(), node.GetComponent<Toggle>(), node.GetComponent<InputField>(), node.GetComponent<Slider>() }.FirstOrDefault(c => c);
        if (control)
        {
            controls.Add(control);
            screen.AppendLine(path + " [" + (controls.Count - 1) + "] " + (control is Toggle toggle ? (toggle.isOn ? "(x)" : "( )")
                : control is InputField field ? "\"" + field.text + "\"" : control is Slider slider ? "= " + slider.value : "button"));
        }
        for (var i = 0; i < node.childCount; i++)
            Describe(node.GetChild(i), path + "/" + node.GetChild(i).name, screen);
    }

    static void Run(string command)
    {
        // A command is a control's number from the printed screen, with a value after a space for
        // fields and sliders, or else copy or quit.
        var words = command.Trim().Split(new[] { ' ' }, 2);
        try
        {
            if (words[0] == "quit")
                Application.Quit();
            else if (words[0] == "copy")
                GUIUtility.systemCopyBuffer = words.Length > 1 ? words[1] : "";
            else if (controls[int.Parse(words[0])] is Button button)
                button.onClick.Invoke();
            else if (controls[int.Parse(words[0])] is Toggle toggle && !(toggle.isOn && toggle.group))
                toggle.isOn = !toggle.isOn;
            else if (controls[int.Parse(words[0])] is InputField field)
                field.text = words[1];
            else if (controls[int.Parse(words[0])] is Slider slider)
                slider.value = float.Parse(words[1], CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Console.WriteLine("? " + e.Message);
        }
    }
}
