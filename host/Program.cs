// The start: does the engine's part in code (the two levels and the card prefab), loads "Title", then plays frames driven by commands on standard input.
using System;
using System.Globalization;
using UnityEngine;

public class Program
{
    /// <summary>
    /// Registers the levels "Title" and "6Take" and the prefab "Prefabs/pf_Card".
    /// </summary>
    public static void Register()
    {
        Engine.RegisterLevel("Title", () => {
            Title title = new GameObject("Title").AddComponent<Title>();
            title.googleAnalytics = MakeLevel();
        });
        Engine.RegisterLevel("6Take", () => {
            GoogleAnalyticsV3 analytics = MakeLevel();
            new GameObject("Adbuddiz").AddComponent<Adbuddiz>().googleAnalytics2 = analytics;
            new GameObject("Admob").AddComponent<Admob>().googleAnalytics2 = analytics;
            Logic logic = new GameObject("Logic").AddComponent<Logic>();
            logic.googleAnalytics = analytics;
            logic.m_txtScore = new GameObject("Score").AddComponent<GUIText>();
            logic.m_planeBoard = new GameObject("Board");
            logic.m_planeScore = new GameObject("ScoreBoard");
        });

        // Materials: face, three digits, penalty. The box is a little smaller than Data's cell.
        GameObject card = new GameObject("pf_Card");
        card.AddComponent<Card>();
        Material[] materials = new Material[5];
        for (int i = 0; i < materials.Length; i++) {
            materials[i] = new Material();
        }
        card.AddComponent<Renderer>().materials = materials;
        card.AddComponent<BoxCollider>().size = new Vector3(1.0f, 1.5f, 0.1f);
        Engine.RegisterPrefab("Prefabs/pf_Card", card);
    }

    /// <summary>
    /// What both levels hold: the main camera and the analytics component.
    /// </summary>
    static GoogleAnalyticsV3 MakeLevel()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 5.0f;
        camera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        return new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>();
    }

    public static void Main()
    {
        Register();
        Application.LoadLevel("Title");
        Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float x, y, seconds;
            if (words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
                Engine.Tap(x, y);
            } else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
                Engine.Run(seconds);
            } else if (words.Length == 1 && words[0] == "screen") {
                foreach (Shown shown in Engine.LastFrame) {
                    Console.WriteLine(shown);
                }
            } else {
                Console.WriteLine("unknown command: " + line);
            }
        }
    }
}
