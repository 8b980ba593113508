using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the arena from commands on standard input (hold S, wait S, restart) and prints what the
/// screen shows as it changes; in place of the arena's picture, who is left with health and level.
/// </summary>
public static class Program
{
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    static readonly Dictionary<PlayerHealth, string> labels = new Dictionary<PlayerHealth, string>();

    public static void Main(string[] args)
    {
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Arena.Frame = Show;
        Arena.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float seconds = 0;
            bool timed = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
            if (words.Length == 0) continue;
            else if (words[0] == "hold" && timed) Arena.Hold(seconds);
            else if (words[0] == "wait" && timed) Arena.Wait(seconds);
            else if (words[0] == "restart" && words.Length == 1)
            {
                // The Restart button can only be pressed while its panel shows.
                if (Arena.Game.NextPanal.activeSelf) Arena.RestartButton.Restart();
            }
            else Console.WriteLine($"cannot read: {line}");
        }
        // The match plays on until its next panel shows, for five minutes of game time at most.
        for (int i = 0; i < 300 / Time.deltaTime && !Arena.Game.NextPanal.activeSelf; i++)
            Arena.Step();
    }

    static void Show()
    {
        EnemyManager.PlayerCanvasItems items = Arena.Manager.playerCanvasItems;
        Show("countdown", Arena.Game.CountingText.text);
        Show("health", $"{items.HealthSlider.value:0}/{items.HealthSlider.maxValue:0}");
        Show("cooldown", items.CoolDownText.text);
        Show("plus one", items.Text1.gameObject.activeSelf ? items.Text1.text : "");
        Show("result", Arena.Game.TheResultText.text);
        Show("next panel", Arena.Game.NextPanal.activeSelf ? "shown" : "");
        if (!labels.Keys.Any(p => Arena.Manager.PlayersHealths.Contains(p))) labels.Clear();
        foreach (PlayerHealth p in Arena.Manager.PlayersHealths.Where(p => !labels.ContainsKey(p)))
            labels[p] = p.IsHuman ? "you" : $"enemy {labels.Values.Count(l => l != "you") + 1}";
        Show("roster", string.Join(", ", Arena.Manager.PlayersHealths.Select(p => $"{labels[p]} {p.CurrentHealth:0} level {p.CurrentLevel}")));
    }

    static void Show(string what, string value)
    {
        if (shown.GetValueOrDefault(what, "") == value) return;
        shown[what] = value;
        Console.WriteLine($"{what}: {value}");
    }
}
