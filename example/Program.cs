// The host's part, as the Unity engine and the level's scene would play it: registers the level as
// build index 0, builds it in code with the values its scene would set, and runs frames from keys typed
// on standard input.
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // What the screen shows, and the level's holders and targets, as the last load built them.
    public static Slider health;
    public static TextMeshProUGUI score, quality, multiplier, timing;
    public static GameObject[] holders, targets;

    public static void Main() => Run(Console.In);

    // A whole number runs that many frames with no key; a key name runs one frame with that key pressed.
    public static void Run(TextReader input)
    {
        SceneManager.scenes[0] = BuildLevel;
        SceneManager.LoadScene(0);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            foreach (var token in line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(token, out var frames))
                {
                    for (int i = 0; i < frames; i++) Engine.Frame();
                }
                else if (Enum.TryParse<KeyCode>(token, true, out var key) && Enum.IsDefined(key))
                {
                    Engine.Frame(key);
                    Console.WriteLine($"score {score.text} | {quality.text} | {multiplier.text} | {timing.text} | health {health.value:0.000}");
                }
                else
                {
                    Console.WriteLine("Not a key or a frame count: " + token);
                }
            }
        }
    }

    private static void BuildLevel()
    {
        new GameObject().AddComponent<InputBroadcast>();
        health = new GameObject().AddComponent<Slider>();
        health.value = 1f;
        Set(new GameObject().AddComponent<Healthbar>(), "slider", health, "decreasePerSecond", 0.1f);

        var calculator = Set(new GameObject().AddComponent<ScoreCalculator>(),
            "scoreTMP", score = Text("0"), "qualityText", quality = Text(""), "multiplierText", multiplier = Text("x1"),
            "timingText", timing = Text(""), "earlyColor", new Color(0f, 1f, 1f), "lateColor", new Color(1f, 0.5f, 0f),
            "maxMultiplier", 3,
            "hitPerfect", Quality("Perfect", 5f, 100, 500, 0.05f, 1f),
            "hitGreat", Quality("Great", 10f, 50, 250, 0.02f, 0.5f),
            "hitGood", Quality("Good", 20f, 20, 100, 0f, 0f),
            "hitMiss", Quality("Miss", 180f, -150, 0, -0.1f, 0f));
        Set(new GameObject().AddComponent<WinLogic>(), "scoreCalculator", calculator);

        // The first holder turns right at once; its blue target is 30 degrees round, the second holder 90.
        // The second holder's blue target (shown on reaching it) and the final holder lie 60 and -20 degrees round it.
        var first = Holder(new Vector3(0f, 0f, 0f), true);
        var second = Holder(Around(first, 90f), false);
        var final = Holder(Around(second, -20f), false);
        holders = new[] { first, second, final };
        targets = new[] { Target(Around(first, 30f)), Target(Around(second, 60f)) };
        targets[1].SetActive(false);
        Set(first.GetComponent<TargetGoals>(), "targets", new[] { targets[0], second }, "lookAhead", new[] { targets[1] });
        Set(second.GetComponent<TargetGoals>(), "targets", new[] { targets[1], final }, "lookAhead", new GameObject[0]);
        Set(final.GetComponent<TargetGoals>(), "targets", new GameObject[0], "lookAhead", new GameObject[0]);
    }

    private static GameObject Holder(Vector3 position, bool first)
    {
        var holder = Target(position);
        new GameObject().transform.SetParent(holder.transform);
        holder.AddComponent<LineRenderer>().enabled = first;
        holder.AddComponent<TargetGoals>().enabled = first;
        holder.AddComponent<TargetMovement>().enabled = first;
        return holder;
    }

    private static GameObject Target(Vector3 position)
    {
        var target = new GameObject();
        target.transform.position = position;
        target.AddComponent<SpriteRenderer>();
        return target;
    }

    // Three units from the holder, the given degrees clockwise from its starting aim (up).
    private static Vector3 Around(GameObject holder, float degrees) =>
        holder.transform.position + new Vector3(3f * MathF.Sin(degrees * MathF.PI / 180f), 3f * MathF.Cos(degrees * MathF.PI / 180f), 0f);

    private static TextMeshProUGUI Text(string text)
    {
        var tmp = new GameObject().AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    private static ScoreCalculator.HitQuality Quality(string name, float minimumAngle, int scoreValue, int endingValue, float applyToHealth, float multiplierIncrease) =>
        new() { qualityName = name, minimumAngle = minimumAngle, scoreValue = scoreValue, endingValue = endingValue, applyToHealth = applyToHealth, multiplierIncreasePerHit = multiplierIncrease };

    // Sets the [SerializeField] fields, as the scene does, in name and value pairs.
    private static T Set<T>(T behaviour, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(behaviour, fields[i + 1]);
        }
        return behaviour;
    }
}
