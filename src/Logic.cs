/*
 * Runs one game scene. It waits for an ad callback and deals the shuffled 104-card deck, then
 * loops through rounds: the player taps a card, each AI picks one, and all picks are sorted and
 * placed on the board in ascending order. A static STATE value decides which coroutine Update
 * starts, and the coroutines move it forward, so only one deal or round runs at a time. Touches go
 * to Card objects, which report back through the static SelectCard. After ten rounds the stored
 * high-score file is merged with the player's score and shown, then saved when the player restarts
 * or exits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logic : MonoBehaviour
{
    public GoogleAnalyticsV3 googleAnalytics;

    /// <summary>
    /// The ad callback moves BEFORE_AD to AFTER_AD. The deal moves AFTER_AD through INIT to PLAY.
    /// Each round moves PLAY to PROCESS and back to PLAY until FINISH. Being static, the value
    /// carries across scene loads.
    /// </summary>
    public enum STATE { BEFORE_AD, AFTER_AD, INIT, PLAY, PROCESS, FINISH };
    public static STATE m_state = STATE.BEFORE_AD;

    /// <summary>
    /// This array is static so the static SelectCard and FindOwner can reach the seats. Entry 0 is
    /// the player and entries 1 to 9 are AIs.
    /// </summary>
    static User[] m_user = new User[Data.m_userCnt];
    /// <summary>
    /// Holds the picks for the current round. The player's tapped cards arrive through SelectCard,
    /// then Process appends one per AI, sorts the list and clears it.
    /// </summary>
    static ArrayList m_listSelect = new ArrayList();

    /// <summary>
    /// MakeStage sets this to 1 and each finished Process adds one. The game ends when it passes
    /// 10, which is after ten played rounds, matching the ten cards dealt to each seat.
    /// </summary>
    int m_round;

    public GUIText m_txtScore;

    public GameObject m_planeBoard;
    public GameObject m_planeScore;

    // Use this for initialization
    void Start()
    {
        // The deal, SelectCard and Process read positions and cell sizes that Data.Init computes
        // from the camera, so it runs first.
        Data.Init();
        Board.Init();

        // The board plane is widened in proportion to the screen aspect ratio; for example, 1280
        // by 800 gives 1.6 and an x scale of 3.2. The score plane gets 15 percent of that width
        // and is centred at viewport x 0.925, in the strip Data leaves outside the play area.
        float ratio = (float)Screen.width / Screen.height;

        Vector3 scale = new Vector3(ratio * 2.0f, 1.0f, 2.0f);
        m_planeBoard.transform.localScale = scale;

        scale = new Vector3(ratio * 2.0f * 0.15f, 1.0f, 2.0f);
        m_planeScore.transform.localScale = scale;

        Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.925f, 0.5f, 10.0f));
        pos.z = 9.0f;
        m_planeScore.transform.position = pos;


        googleAnalytics.LogScreen("Game Init");

        // Update starts nothing while the state stays BEFORE_AD, which lasts until this call's
        // callback, OnAdFinish, runs.
        Adbuddiz.Show(OnAdFinish);
    }


    void OnAdFinish()
    {
        googleAnalytics.LogEvent("Admob", "Logic", "OnAdFinish", 0);

        m_state = STATE.AFTER_AD;
        print("OnAdFinish");
    }

    // Update is called once per frame
    void Update()
    {
        // The state switches from AFTER_AD to INIT before the deal starts, so the next frame
        // cannot start a second deal.
        if (m_state == STATE.AFTER_AD) {
            m_state = STATE.INIT;
            StartCoroutine(MakeStage());
        } else if (m_state == STATE.PLAY) {
            // Process is started on every PLAY frame. It returns at once while nothing is
            // selected; otherwise it switches to PROCESS before its first yield, so only one round
            // runs at a time.
            StartCoroutine(Process());
        }

        // Only a single finger lifting counts as a tap, and the ray must hit an object carrying a
        // Card, which then receives ProcessMouseUp.
        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                if (Physics.Raycast(ray, out hit) == true) {
                    Card card = hit.transform.gameObject.GetComponent<Card>();
                    if (card) {
                        card.SendMessage("ProcessMouseUp", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    IEnumerator MakeStage()
    {
        // 랜덤으로 섞기
        int[] aCards = new int[104];
        // Card values run from 1 to 104.
        for (int i = 0; i < 104; i++) {
            aCards[i] = i + 1;
        }

        // Seats are recreated on every deal, so nothing from a previous game stays in the static
        // array.
        for (int i = 0; i < Data.m_userCnt; i++) {
            m_user[i] = new User();
            m_user[i].SetInfo(i);
        }

        // Each position swaps with a random one at or after it, so every order is equally likely.
        for (int i = 0; i < 104; i++) {
            int j = Random.Range(i, 104);
            int temp = aCards[i];
            aCards[i] = aCards[j];
            aCards[j] = temp;
        }

        int index = 0;

        Vector3 center = Data.GetCenter();
        // Ten passes of one card per seat deal shuffled entries 0 to 99, and the four after them
        // (100 to 103) start the board rows, using the whole deck. Each card spawns at the centre,
        // and the short waits stagger the deal.
        for (int i = 0; i < 10; i++) {
            for (int j = 0; j < Data.m_userCnt; j++) {
                GameObject card = (GameObject)Instantiate(Resources.Load("Prefabs/pf_Card", typeof(GameObject)));
                card.SendMessage("SetIndex", aCards[index++], SendMessageOptions.DontRequireReceiver);
                card.transform.position = center;
                m_user[j].AddCard(card);
                yield return new WaitForSeconds(0.01f);
            }

            yield return new WaitForSeconds(0.3f);

        }
        for (int i = 0; i < 4; i++) {
            GameObject card = (GameObject)Instantiate(Resources.Load("Prefabs/pf_Card", typeof(GameObject)));
            card.SendMessage("SetIndex", aCards[index++], SendMessageOptions.DontRequireReceiver);
            card.transform.position = center;
            Board.AddCard(card);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.2f);

        Board.Process();

        // Each seat's own Process coroutine starts once the board is set up, and half a second
        // passes before PLAY lets the first round begin.
        for (int i = 0; i < Data.m_userCnt; i++) {
            StartCoroutine(m_user[i].Process());
        }


        yield return new WaitForSeconds(0.5f);

        m_round++;
        m_state = STATE.PLAY;

        googleAnalytics.LogScreen("Game Play");

    }

    public static void SelectCard(GameObject obj)
    {
        // Taps on cards owned by another seat, or by no seat, are ignored. A player's card is
        // raised half a cell and queued for this round.
        User user = FindOwner(obj.GetComponent<Card>());
        if (user == m_user[0]) {
            Vector3 pos = new Vector3(obj.transform.position.x, obj.transform.position.y + Data.m_sizeY / 2.0f, 0.0f);
            obj.SendMessage("MoveTo", pos, SendMessageOptions.DontRequireReceiver);
            m_listSelect.Add(obj);
        }
    }



    IEnumerator Process()
    {
        // With no pick yet, the state stays PLAY and Update tries again next frame.
        if (m_listSelect.Count == 0) {
            yield break;
        }
        m_state = STATE.PROCESS;

        // AI가 선택한다
        for (int i = 1; i < Data.m_userCnt; i++) {
            // Index i matches the card just appended only while exactly one player card sat at
            // index 0 before this loop.
            m_listSelect.Add(m_user[i].SelectCard());
            ((GameObject)m_listSelect[i]).GetComponent<Card>().SendMessage("FaceUp", SendMessageOptions.DontRequireReceiver);
            Vector3 pos = ((GameObject)m_listSelect[i]).transform.position;
            // Each AI card slides toward the middle from its seat: one cell right for the left
            // column, half a cell down for the top row, and one cell left for the right column.
            if (1 <= i && i <= 3) {
                pos.x += Data.m_sizeX;
            } else if (4 <= i && i <= 6) {
                pos.y -= Data.m_sizeY / 2.0f;
            } else {
                pos.x -= Data.m_sizeX;
            }
            pos.z = -1.1f;
            ((GameObject)m_listSelect[i]).SendMessage("MoveTo", pos, SendMessageOptions.DontRequireReceiver);
        }

        yield return new WaitForSeconds(0.5f);

        // 1. 소팅
        for (int i = 0; i < m_listSelect.Count - 1; i++) {
            for (int j = i + 1; j < m_listSelect.Count; j++) {
                Card card1 = ((GameObject)m_listSelect[i]).GetComponent<Card>();
                Card card2 = ((GameObject)m_listSelect[j]).GetComponent<Card>();
                if (card1.GetIndex() > card2.GetIndex()) {
                    m_listSelect.Insert(j + 1, m_listSelect[i]);
                    m_listSelect.RemoveAt(i);
                    m_listSelect.Insert(i, m_listSelect[j - 1]);
                    m_listSelect.RemoveAt(j);
                }
            }
        }

        // 2. Check
        for (int i = 0; i < m_listSelect.Count; i++) {
            GameObject objCur = (GameObject)m_listSelect[i];
            Board.AddCard(objCur);
            yield return new WaitForSeconds(0.5f);
        }

        // 3. Clear
        m_listSelect.Clear();

        m_round++;
        // After the tenth round the high-score lists are built before FINISH, because OnGUI draws
        // them from that state on.
        if (10 < m_round) {
            // 점수 로딩
            LoadHighScore();

            m_state = STATE.FINISH;

            googleAnalytics.LogScreen("Game Result");
        } else {
            // Otherwise each seat starts its per-round coroutine again, and PLAY resumes half a
            // second later.
            for (int i = 0; i < Data.m_userCnt; i++) {
                StartCoroutine(m_user[i].Process());
            }

            yield return new WaitForSeconds(0.5f);

            m_state = STATE.PLAY;
        }
    }

    /// <summary>
    /// Returns the first seat whose IsOwn accepts the card, or null if none does.
    /// </summary>
    public static User FindOwner(Card card)
    {
        for (int i = 0; i < Data.m_userCnt; i++) {
            if (m_user[i].IsOwn(card)) {
                return m_user[i];
            }
        }

        return null;
    }

    #region HighScore

    /// <summary>
    /// The Min list is lowest first and the Max list is highest first; m_minScoreNow and
    /// m_maxScoreNow mark where this game's score landed, or -1.
    /// </summary>
    ArrayList m_listMinScore = new ArrayList();
    ArrayList m_listMaxScore = new ArrayList();
    /// <summary>
    /// ShowHighScore compares these indices with each row to colour the current game's entry
    /// yellow.
    /// </summary>
    int m_minScoreNow = -1;
    int m_maxScoreNow = -1;

    void OnGUI()
    {
        // The score text is rebuilt on every GUI event, with a font size of one twentieth of the
        // screen height; for example, 40 on an 800-pixel screen.
        int fontSize = (int)(Screen.height / 20.0f);
        m_txtScore.fontSize = fontSize;

        m_txtScore.text = "[Score]\n";
        for (int i = 0; i < Data.m_userCnt; i++) {
            m_txtScore.text += Data.m_name[i] + ": " + Data.m_score[i] + "\n";
        }

        if (m_state == STATE.FINISH) {
            ShowHighScore();
        }
    }

    void ShowHighScore()
    {
        // The result panel is 80 by 95 percent of the screen and centred. After BeginGroup, every
        // rect is relative to the panel and sized as a fraction of it. This runs on every GUI
        // event while the state is FINISH.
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
        rect = new Rect(0.0f, size.y * 0.08f, size.x, size.y * 0.12f);
        GUIStyle label = new GUIStyle(GUI.skin.label);
        label.alignment = TextAnchor.UpperCenter;
        label.fontSize = (int)(rect.height * 0.7f);
        label.normal.textColor = new Color(106.0f / 255.0f, 218.0f / 255.0f, 219.0f / 255.0f);
        // Rank is one plus the number of AIs scoring strictly less than the player, so a lower
        // score ranks higher and ties share the better rank. For example, a player on 5 against
        // AIs on 3, 5 and 9 is 2nd.
        int rank = 1;
        for (int i = 1; i < Data.m_userCnt; i++) {
            if (Data.m_score[0] > Data.m_score[i])
                rank++;
        }

        // Ranks 4 and above take "th".
        string strRank = "th";
        if (rank == 1)
            strRank = "st";
        else if (rank == 2)
            strRank = "nd";
        else if (rank == 3)
            strRank = "rd";

        string str = "Result : " + rank + strRank + " place - " + Data.m_score[0] + " pts";
        GUI.Label(rect, str, label);

        // Rank
        rect = new Rect(size.x * 0.1f, size.y * 0.21f, size.x * 0.1f, size.y * 0.07f);
        label.font = (Font)Resources.Load("NanumBarunGothic");
        label.fontSize = (int)(rect.height * 0.7f);
        label.alignment = TextAnchor.UpperLeft;
        GUI.Label(rect, "Min", label);
        rect.x = size.x * 0.55f;
        GUI.Label(rect, "Max", label);

        // TOP 10
        Vector2 smallSize = new Vector2(size.x * 0.2f, size.y * 0.57f);
        Rect tmpRect = new Rect(size.x * 0.2f, size.y * 0.21f, smallSize.x, smallSize.y);
        GUI.BeginGroup(tmpRect);
        rect = new Rect(0.0f, 0.0f, tmpRect.width, tmpRect.height / 10.0f);
        label.fontSize = (int)(rect.height * 0.6f);
        label.alignment = TextAnchor.UpperLeft;
        // Ten rows are always drawn. Rows past the end of the list show dashes, and the row at
        // m_minScoreNow is yellow.
        for (int i = 0; i < 10; i++) {
            str = (i + 1) + ". ";
            if (i < m_listMinScore.Count) {
                str += m_listMinScore[i] + " pts";
            } else {
                str += "-----";
            }

            if (i == m_minScoreNow) {
                label.normal.textColor = Color.yellow;
            } else {
                label.normal.textColor = new Color(188.0f / 255.0f, 194.0f / 255.0f, 89.0f / 255.0f);
            }

            GUI.Label(rect, str, label);
            rect.y += rect.height;
        }
        GUI.EndGroup();

        // The Max column reuses the same box size, moved to 70 percent of the panel width, and
        // highlights m_maxScoreNow.
        tmpRect.x = size.x * 0.7f;
        GUI.BeginGroup(tmpRect);
        rect = new Rect(0.0f, 0.0f, tmpRect.width, tmpRect.height / 10.0f);
        label.fontSize = (int)(rect.height * 0.6f);
        label.alignment = TextAnchor.UpperLeft;
        for (int i = 0; i < 10; i++) {
            str = (i + 1) + ". ";
            if (i < m_listMaxScore.Count) {
                str += m_listMaxScore[i] + " pts";
            } else {
                str += "-----";
            }

            if (i == m_maxScoreNow) {
                label.normal.textColor = Color.yellow;
            } else {
                label.normal.textColor = new Color(245.0f / 255.0f, 184.0f / 255.0f, 88.0f / 255.0f);
            }

            GUI.Label(rect, str, label);
            rect.y += rect.height;
        }
        GUI.EndGroup();

        // Restart Button
        GUIStyle btnStyle = new GUIStyle(GUI.skin.button);
        btnStyle.fontSize = (int)(size.y * 0.1f * 0.8f);
        btnStyle.alignment = TextAnchor.UpperCenter;
        texture = (Texture2D)Resources.Load("Images/btn_Restart");
        btnStyle.hover.background = texture;
        btnStyle.normal.background = texture;
        btnStyle.active.background = (Texture2D)Resources.Load("Images/btn_Restart_Active");

        float sizeY = size.y * 0.1f;
        // The width follows the image's 144 by 48 proportion, so the height of a tenth of the
        // panel sets both sides.
        float sizeX = sizeY * 144.0f / 48.0f;
        Rect btnRect = new Rect(size.x * 0.15f, size.y * 0.83f, sizeX, sizeY);
        // The scores are saved before the reload. INIT keeps Update idle until the reloaded
        // scene's ad callback sets AFTER_AD.
        if (GUI.Button(btnRect, "", btnStyle)) {
            SaveHighScore();
            m_state = STATE.INIT;
            Application.LoadLevel("6Take");

            googleAnalytics.LogEvent("Game", "Button", "Restart", 0);
        }

        // Exit Button
        sizeX = sizeY * 79.0f / 45.0f;
        btnRect.x = size.x * 0.7f;
        btnRect.width = sizeX;
        texture = (Texture2D)Resources.Load("Images/btn_Exit");
        btnStyle.hover.background = texture;
        btnStyle.normal.background = texture;
        btnStyle.active.background = (Texture2D)Resources.Load("Images/btn_Exit_Active");
        // Exit saves the same way, but loads the title scene instead.
        if (GUI.Button(btnRect, "", btnStyle)) {
            SaveHighScore();
            m_state = STATE.INIT;
            Application.LoadLevel("Title");

            googleAnalytics.LogEvent("Game", "Button", "Exit", 0);
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// Reads the stored pairs and builds both lists with the current score inserted in order. A
    /// missing or bad file is logged, and any pairs read before the fault are kept.
    /// </summary>
    void LoadHighScore()
    {
        m_listMinScore.Clear();
        m_minScoreNow = -1;

        int count = 0;
        ArrayList loadListMinScore = new ArrayList();
        ArrayList loadListMaxScore = new ArrayList();
        loadListMinScore.Clear();

        try {
            string path = Application.persistentDataPath;
            using (System.IO.StreamReader file = System.IO.File.OpenText(path + "/HighScore.txt")) {
                // The file holds a count line, then a min-score line and a max-score line for each
                // entry, the same layout SaveHighScore writes.
                count = int.Parse(file.ReadLine());
                for (int i = 0; i < count; i++) {
                    loadListMinScore.Add(int.Parse(file.ReadLine()));
                    loadListMaxScore.Add(float.Parse(file.ReadLine()));
                }
            }
        }
        catch (System.Exception e) {
            print(e.Message);
            // If parsing stops partway, the max list holds only the complete pairs, so count drops
            // to that number. A missing file leaves count at 0, so the lists hold only the current
            // score.
            count = loadListMaxScore.Count;
        }

        bool bMadeMin = false;
        bool bMadeMax = false;
        int i2 = 0;
        for (i2 = 0; i2 < count; i2++) {
            // The current score goes before the first stored min that is equal or higher, keeping
            // the list lowest first. For example, stored 3, 5, 8 with a score of 5 gives 3, 5, 5,
            // 8 and m_minScoreNow 1.
            if (!bMadeMin && Data.m_score[0] <= (int)loadListMinScore[i2]) {
                m_listMinScore.Add(Data.m_score[0]);
                m_minScoreNow = i2;
                bMadeMin = true;
            }

            // The max list mirrors this: the score goes before the first stored value that is
            // equal or lower, compared as floats.
            if (!bMadeMax && Data.m_score[0] >= (float)loadListMaxScore[i2]) {
                m_listMaxScore.Add(Data.m_score[0]);
                m_maxScoreNow = i2;
                bMadeMax = true;
            }

            m_listMinScore.Add(loadListMinScore[i2]);
            m_listMaxScore.Add(loadListMaxScore[i2]);
        }
        // A score past every stored value goes at the end, at index count.
        if (!bMadeMin) {
            m_listMinScore.Add(Data.m_score[0]);
            m_minScoreNow = i2;
        }

        if (!bMadeMax) {
            m_listMaxScore.Add(Data.m_score[0]);
            m_maxScoreNow = i2;
        }
    }

    void SaveHighScore()
    {
        try {
            string path = Application.persistentDataPath;
            // The file is rewritten from scratch on each save.
            System.IO.StreamWriter file = new System.IO.StreamWriter(path + "/HighScore.txt");
            print(path + "/HighScore.txt");

            // At most ten pairs are written, so a list grown to eleven by the merge loses its last
            // row. The min list's length sets the count for both lists.
            int count = Mathf.Min(10, m_listMinScore.Count);
            file.WriteLine(count);
            for (int i = 0; i < count; i++) {
                file.WriteLine(m_listMinScore[i]);
                file.WriteLine(m_listMaxScore[i]);
            }
            file.Flush();
            file.Close();
        }
        catch (System.Exception e) {
            print(e.Message);
        }
    }

    #endregion
}
