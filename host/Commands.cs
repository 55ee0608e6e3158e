// The host's typed commands (README): frames, click, hold, key, screen and get.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command returns its output as text rather than printing it. Objects are found by name in
/// Runtime.Objects: hold and get take the first match, click takes the last active one.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Each step of "frames" advances the game by this much, so "frames 90" is three seconds of
    /// game time.
    /// </summary>
    public const float FrameLength = 1 / 30f;

    /// <summary>Runs one command line and returns what it prints; a wrong command, object or member gives one line.</summary>
    public static string Run(string line)
    {
        // Runs of spaces give no empty words. A blank line returns "", which Program does not
        // print.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "frames":
                    // A missing or non-numeric count throws and is reported by the catch below.
                    // Zero or a negative count runs no frame.
                    for (int i = int.Parse(words[1]); i > 0; i--) Runtime.Frame(FrameLength);
                    return "";
                case "click":
                    return Click(words[1]);
                case "hold":
                    // The value stays set until another hold on the same control. For example,
                    // "hold Gas 1" followed by "frames 30" keeps the throttle full for one second.
                    var control = Runtime.Objects.FirstOrDefault(go => go.name == words[1])?.GetComponent<RCCUIController>();
                    if (control == null) return "no control " + words[1];
                    // The invariant culture makes "0.5" parse the same under any locale.
                    control.input = float.Parse(words[2], CultureInfo.InvariantCulture);
                    return "";
                case "key":
                    Runtime.PressKey(Enum.Parse<KeyCode>(words[1]));
                    return "";
                case "screen":
                    return Screen();
                case "get":
                    return Get(words[1], words[2]);
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e)
        {
            // Any exception, including a missing word (an index out of range), becomes this single
            // line.
            return "cannot run '" + line + "': " + e.Message;
        }
    }

    /// <summary>Presses the active button of that name drawn on top, the later one in the hierarchy.</summary>
    static string Click(string name)
    {
        // In the menu scene there are two buttons named LoadGame, the active one first and the
        // inactive grey one after it. Only the first qualifies until the grey one is activated,
        // and then the grey one wins as the later.
        var button = Runtime.Objects.Where(go => go.name == name && go.activeInHierarchy)
            .Select(go => go.GetComponent<Button>()).LastOrDefault(b => b != null && b.enabled);
        if (button == null) return "no active button " + name;
        button.onClick.Invoke();
        return "";
    }

    /// <summary>
    /// Buttons are listed in brackets. Images are listed only while partly filled, so a full bar
    /// does not appear.
    /// </summary>
    static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var go in Runtime.Objects.Where(go => go.activeInHierarchy).ToArray())
        {
            if (go.GetComponent<Text>() is Text text && text.enabled) screen.AppendLine(go.name + ": " + text.text);
            if (go.GetComponent<Button>() is Button button && button.enabled) screen.AppendLine("[" + go.name + "]");
            if (go.GetComponent<Image>() is Image image && image.enabled && image.fillAmount < 1) screen.AppendLine(go.name + ": " + image.fillAmount);
        }
        return screen.ToString();
    }

    /// <summary>A public field or property of a component, through members and indices: Component.member[i,j].member</summary>
    static string Get(string name, string path)
    {
        var go = Runtime.Objects.FirstOrDefault(g => g.name == name);
        if (go == null) return "no object " + name;
        var parts = path.Split('.');
        // The component is matched by its short type name, and the first one on the object wins.
        object value = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        if (value == null) return "no component " + parts[0] + " on " + name;
        foreach (var part in parts.Skip(1))
        {
            // A part is a member name, optionally with comma-separated indices, such as
            // "CostOfVehicles[3]" or "grid[1,2]".
            var m = Regex.Match(part, @"^(\w+)(?:\[([\d,]+)\])?$");
            var type = value.GetType();
            var field = type.GetField(m.Groups[1].Value);
            var property = type.GetProperty(m.Groups[1].Value);
            if (!m.Success || (field == null && property == null)) return "no member " + part + " on " + type.Name;
            // When a field and a property share the name, the field is read.
            value = field != null ? field.GetValue(value) : property.GetValue(value);
            if (m.Groups[2].Success)
            {
                var index = m.Groups[2].Value.Split(',').Select(int.Parse).ToArray();
                // Arrays take every index, so multi-dimensional ones work; other values are cast
                // to IList and use only the first index. For example, "get VehiclesShopManager
                // VehiclesShopManager.CostOfVehicles[0]" gives 5000, a tractor's cost.
                value = value is Array array ? array.GetValue(index) : ((IList)value)[index[0]];
            }
        }
        // A null value prints as the word null.
        return value?.ToString() ?? "null";
    }
}
