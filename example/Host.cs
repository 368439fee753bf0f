// The host's side of the start: launching the game and carrying out one typed command, as the
// Unity player's input and event system would.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Launch(RuntimePlatform platform, string prefsFile)
    {
        Player.Reset();
        Application.platform = platform;
        PlayerPrefs.Load(prefsFile);
        Scenes.Register();
        SceneManager.LoadScene("Intro");
    }

    public static void Execute(string line)
    {
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return;
                case "show":
                    Show();
                    return;
                case "pointer":
                    Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                    return;
                case "key":
                    Input.ReleaseKey(Enum.Parse<KeyCode>(words[1]));
                    Player.Frame();
                    return;
                case "click":
                case "toggle":
                case "down":
                case "up":
                case "exit":
                    Player.Frame(() => Send(words[0], words[1]));
                    return;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }
        Console.WriteLine("unknown command: " + line);
    }

    /// <summary>What the event system does with a click, a toggle or the pointer on an active object.</summary>
    static void Send(string command, string name)
    {
        var go = GameObject.Find(name);
        switch (command)
        {
            case "click":
                var button = go == null ? null : go.GetComponent<Button>();
                if (button == null || !button.interactable) Console.WriteLine("no active button " + name);
                else button.onClick.Invoke();
                break;
            case "toggle":
                var toggle = go == null ? null : go.GetComponent<Toggle>();
                if (toggle == null || !toggle.interactable) Console.WriteLine("no active toggle " + name);
                else toggle.isOn = !toggle.isOn;
                break;
            case "down":
                Pointer<IPointerDownHandler>(go, name, h => h.OnPointerDown(new PointerEventData()));
                break;
            case "up":
                Pointer<IPointerUpHandler>(go, name, h => h.OnPointerUp(new PointerEventData()));
                break;
            default:
                Pointer<IPointerExitHandler>(go, name, h => h.OnPointerExit(new PointerEventData()));
                break;
        }
    }

    static void Pointer<T>(GameObject go, string name, Action<T> send)
    {
        var handler = go == null ? default(T) : go.GetComponent<T>();
        if (handler == null) Console.WriteLine("no active pointer target " + name);
        else send(handler);
    }

    /// <summary>Prints the screen as text: each active Text, button and toggle.</summary>
    static void Show()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name);
        foreach (var component in UnityEngine.Object.FindObjectsOfType<Selectable>().Cast<Component>().Concat(UnityEngine.Object.FindObjectsOfType<Text>()))
        {
            if (component is Text text) Console.WriteLine(text.name + ": " + text.text);
            else if (component is Toggle toggle) Console.WriteLine("[" + toggle.name + (toggle.isOn ? " on" : " off") + "]");
            else Console.WriteLine("[" + component.name + (((Button)component).interactable ? "" : " (disabled)") + "]");
        }
    }
}
