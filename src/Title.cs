/*
 * Runs the title screen with immediate-mode GUI: a full-screen background, the title image, and
 * buttons that either load the game scene or open a high-score panel. Opening the panel reads
 * HighScore.txt from the persistent data path, in the count-then-pairs layout Logic saves after a
 * game, into two lists that ShowHighScore draws on every GUI event. While the panel is up,
 * GUI.enabled turns off the title buttons so only the panel's Back button responds, and Back hides
 * the panel again.
 */
using UnityEngine;
using System.Collections;

public class Title : MonoBehaviour
{
    public GoogleAnalyticsV3 googleAnalytics;

    /// <summary>
    /// The HighScore button sets this and Back clears it. While it is true, the title buttons are
    /// disabled and the panel is drawn over them.
    /// </summary>
    bool m_showHighScore = false;

    ArrayList m_listMinScore = new ArrayList();
    ArrayList m_listMaxScore = new ArrayList();

    void Start()
    {
        googleAnalytics.LogScreen("Title");
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        float width = Screen.width;
        float height = Screen.height;

        Rect rect = new Rect(0, 0, width, height);
        GUI.DrawTexture(rect, (Texture2D)Resources.Load("Images/img_TitleBack"));


        // Images keep their source proportions. The title is half the screen height tall and
        // 592/237 times that wide; for example, 400 pixels tall and about 999 wide on an 800-pixel
        // screen.
        float sizeY = height * 0.5f;
        float sizeX = sizeY * 592.0f / 237.0f;
        rect = new Rect(width / 2.0f - sizeX / 2.0f, height * 0.05f, sizeX, sizeY);
        GUI.DrawTexture(rect, (Texture2D)Resources.Load("Images/img_Title"));

        sizeY = height * 0.13f;
        Vector2 size = new Vector2(sizeY * 297.0f / 72.0f, sizeY);
        rect = new Rect(width * 0.09f, height * 0.77f, size.x, size.y);

        // HighScore Button
        GUI.enabled = !m_showHighScore;

        GUIStyle btnStyle = new GUIStyle(GUI.skin.button);
        btnStyle.alignment = TextAnchor.MiddleCenter;
        Texture2D texture = (Texture2D)Resources.Load("Images/btn_HighScore");
        btnStyle.hover.background = texture;
        btnStyle.normal.background = texture;
        btnStyle.active.background = (Texture2D)Resources.Load("Images/btn_HighScore_Active");
        // Both title buttons are drawn with GUI.enabled off while the panel is shown, so they
        // cannot be clicked then. A click loads the lists before setting the flag that shows the
        // panel.
        if (GUI.Button(rect, new GUIContent(), btnStyle)) {
            LoadHighScore();

            m_showHighScore = true;

            googleAnalytics.LogScreen("HighScore");
            googleAnalytics.LogEvent("Game", "Button", "HighScore", 0);
        }

        // The same style object is reused for Start with new textures. Its rect stays on the same
        // row, moved to 55 percent of the screen width and widened to the image's 311/68
        // proportion.
        texture = (Texture2D)Resources.Load("Images/btn_Start");
        btnStyle.hover.background = texture;
        btnStyle.normal.background = texture;
        btnStyle.active.background = (Texture2D)Resources.Load("Images/btn_Start_Active");
        rect.x = width * 0.55f;
        rect.width = sizeY * 311.0f / 68.0f;
        if (GUI.Button(rect, new GUIContent(), btnStyle)) {
            Application.LoadLevel("6Take");
        }

        // GUI.enabled is switched on for the panel and left on afterwards, so on the next frame
        // the title buttons depend only on the flag again.
        if (m_showHighScore) {
            GUI.enabled = m_showHighScore;
            ShowHighScore();
            GUI.enabled = true;
        }
    }

    void ShowHighScore()
    {
        float width = Screen.width;
        float height = Screen.height;

        Vector2 size = new Vector2(width * 0.8f, height * 0.95f);
        Rect rect = new Rect((width - size.x) / 2.0f, (height - size.y) / 2.0f, size.x, size.y);


        // 박스
        GUIStyle style = new GUIStyle(GUI.skin.box);
        Texture2D texture = (Texture2D)Resources.Load("Images/box_Background");
        style.active.background = texture;
        style.normal.background = style.hover.background = texture;
        GUI.Box(rect, "", style);

        GUI.BeginGroup(rect);
        // 등수 표시
        float sizeY = rect.height * 0.1f;
        float sizeX = sizeY * 189.0f / 41.0f;
        rect = new Rect(size.x / 2.0f - sizeX / 2.0f, size.y * 0.08f, sizeX, sizeY);
        GUI.DrawTexture(rect, (Texture2D)Resources.Load("Images/img_Highscore"));

        // Rank
        Rect tmpRect = new Rect(size.x * 0.1f, size.y * 0.21f, size.x * 0.1f, size.y * 0.07f);
        GUIStyle label = new GUIStyle(GUI.skin.label);
        label.alignment = TextAnchor.UpperLeft;
        label.font = (Font)Resources.Load("NanumBarunGothic");
        label.fontSize = (int)(tmpRect.height * 0.7f);
        label.normal.textColor = new Color(106.0f / 255.0f, 218.0f / 255.0f, 219.0f / 255.0f);
        GUI.Label(tmpRect, "Min", label);
        tmpRect.x = size.x * 0.55f;
        GUI.Label(tmpRect, "Max", label);


        // TOP 10
        float rowWidth = size.x * 0.2f;
        // The two columns take 57 percent of the panel height, split into ten rows; a
        // 760-pixel-tall panel gives rows of about 43 pixels.
        float rowHeight = size.y * 0.57f / 10.0f;
        rect = new Rect(size.x * 0.25f, size.y * 0.21f, rowWidth, rowHeight);

        label.alignment = TextAnchor.UpperLeft;
        label.fontSize = (int)(size.y * 0.6f / 13.0f);
        label.normal.textColor = new Color(188.0f / 255.0f, 194.0f / 255.0f, 89.0f / 255.0f);

        string str;
        // Each column always shows ten rows, with dashes for missing entries. Unlike the result
        // screen, no row is highlighted.
        for (int i = 0; i < 10; i++) {
            str = (i + 1) + ". ";
            if (i < m_listMinScore.Count) {
                str += m_listMinScore[i] + " pts";
            } else {
                str += "-----";
            }

            GUI.Label(rect, str, label);
            rect.y += rowHeight;
        }

        rect.x = size.x * 0.65f;
        rect.y = size.y * 0.21f;

        label.normal.textColor = new Color(245.0f / 255.0f, 184.0f / 255.0f, 88.0f / 255.0f);
        for (int i = 0; i < 10; i++) {
            str = (i + 1) + ". ";
            if (i < m_listMaxScore.Count) {
                str += m_listMaxScore[i] + " pts";
            } else {
                str += "-----";
            }

            GUI.Label(rect, str, label);
            rect.y += rowHeight;
        }


        GUIStyle btnStyle = new GUIStyle(GUI.skin.button);
        texture = (Texture2D)Resources.Load("Images/btn_Back");
        btnStyle.hover.background = texture;
        btnStyle.normal.background = texture;
        btnStyle.active.background = (Texture2D)Resources.Load("Images/btn_Back_Active");


        sizeY = size.y * 0.1f;
        sizeX = sizeY * 101.0f / 44.0f;
        rect = new Rect(size.x / 2.0f - sizeX / 2.0f, size.y * 0.83f, sizeX, sizeY);
        // Back only hides the panel; the lists stay filled until the next load clears them.
        if (GUI.Button(rect, "", btnStyle)) {
            m_showHighScore = false;

            googleAnalytics.LogScreen("Title");
        }

        GUI.EndGroup();

    }

    void LoadHighScore()
    {
        // Clearing both lists first stops repeated opens from stacking entries.
        m_listMinScore.Clear();
        m_listMaxScore.Clear();

        try {
            string path = Application.persistentDataPath;

            using (System.IO.StreamReader file = System.IO.File.OpenText(path + "/HighScore.txt")) {
                int count = int.Parse(file.ReadLine());
                for (int i = 0; i < count; i++) {
                    m_listMinScore.Add(int.Parse(file.ReadLine()));
                    m_listMaxScore.Add(float.Parse(file.ReadLine()));
                }
            }
        }
        catch (System.Exception e) {
            // A missing or unreadable file is only logged. Pairs parsed before the error stay, so
            // the min list can end one entry longer than the max list.
            print(e.Message);
        }
    }
}
