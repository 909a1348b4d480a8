/*
 * Computes from the main camera where each seat's cards, each seat's speech balloon and the four
 * board rows sit in world space, and holds the seat names and scores as shared static state. Init
 * needs a main camera and must run before any position is read. It also sets every entry of the
 * 104-slot card table to 1 and zeroes the scores. GetCenter recomputes the play-area centre from
 * the same four edges.
 */
using UnityEngine;

public static class Data
{
    static float m_left;
    static float m_right;
    static float m_top;
    static float m_bottom;
    public static float m_sizeX;
    public static float m_sizeY;

    public static int m_userCnt = 10;
    public static string[] m_name = { "Player", "AI 1", "AI 2", "AI 3", "AI 4", "AI 5", "AI 6", "AI 7", "AI 8", "AI 9", "AI 10" };
    /// <summary>
    /// These arrays are sized from m_userCnt when the class initializes, which works because
    /// m_userCnt is declared above them. Changing m_userCnt later does not resize them.
    /// </summary>
    public static int[] m_score = new int[m_userCnt];


    public static Vector3[] m_pos = new Vector3[m_userCnt]; // 카드를 놓을 위치
    public static Vector3[] m_posGame = new Vector3[m_userCnt]; // 말풍선을 표시할 위치
    public static Vector3[] m_board = new Vector3[4]; // 보드에 카드를 놓을 위치

    public static int[] m_card = new int[104];


    public static void Init()
    {
        for (int i = 0; i < 104; i++) {
            m_card[i] = 1;
        }

        // The play area spans viewport x from 0 to 0.8 and y from 0.02 to 0.98, so the rightmost
        // fifth of the screen stays outside it.
        Vector3 tmp = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.98f, 0.0f));
        m_left = tmp.x;
        m_top = tmp.y;

        tmp = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0.02f, 0.0f));
        m_right = tmp.x;
        m_bottom = tmp.y;

        float centerX = (m_left + m_right) / 2.0f;
        float centerY = (m_top + m_bottom) / 2.0f;
        // The area is split into a 12-by-6 grid of card cells. For example, an area 12 world units
        // wide and 6 high gives cells of 1 by 1.
        m_sizeX = (m_right - m_left) / 12.0f;
        m_sizeY = (m_top - m_bottom) / 6.0f;

        // Seat 0 sits at bottom centre. Seats 1 to 3 run up the left edge, 4 to 6 run across the
        // top from left to right, and 7 to 9 run down the right edge, each half a cell inside its
        // edge.
        m_pos[0] = new Vector3(centerX, m_bottom + m_sizeY / 2.0f, 0.0f);
        m_pos[1] = new Vector3((m_left + m_sizeX / 2.0f), (centerY - m_sizeY * 1.5f), 0.0f);
        m_pos[2] = new Vector3((m_left + m_sizeX / 2.0f), centerY, 0.0f);
        m_pos[3] = new Vector3((m_left + m_sizeX / 2.0f), (centerY + m_sizeY * 1.5f), 0.0f);
        m_pos[4] = new Vector3((centerX - m_sizeX * 2.5f), (m_top - m_sizeY / 2.0f), 0.0f);
        m_pos[5] = new Vector3(centerX, (m_top - m_sizeY / 2.0f), 0.0f);
        m_pos[6] = new Vector3((centerX + m_sizeX * 2.5f), (m_top - m_sizeY / 2.0f), 0.0f);
        m_pos[7] = new Vector3((m_right - m_sizeX / 2.0f), (centerY + m_sizeY * 1.5f), 0.0f);
        m_pos[8] = new Vector3((m_right - m_sizeX / 2.0f), centerY, 0.0f);
        m_pos[9] = new Vector3((m_right - m_sizeX / 2.0f), (centerY - m_sizeY * 1.5f), 0.0f);

        // These are the same seats as m_pos, but seats 0 to 6 lie on the edge itself, while seats
        // 7 to 9 repeat their m_pos values.
        m_posGame[0] = new Vector3(centerX, m_bottom, 0.0f);
        m_posGame[1] = new Vector3(m_left, (centerY - m_sizeY * 1.5f), 0.0f);
        m_posGame[2] = new Vector3(m_left, centerY, 0.0f);
        m_posGame[3] = new Vector3(m_left, (centerY + m_sizeY * 1.5f), 0.0f);
        m_posGame[4] = new Vector3((centerX - m_sizeX * 2.5f), m_top, 0.0f);
        m_posGame[5] = new Vector3(centerX, m_top, 0.0f);
        m_posGame[6] = new Vector3((centerX + m_sizeX * 2.5f), m_top, 0.0f);
        m_posGame[7] = new Vector3((m_right - m_sizeX / 2.0f), (centerY + m_sizeY * 1.5f), 0.0f);
        m_posGame[8] = new Vector3((m_right - m_sizeX / 2.0f), centerY, 0.0f);
        m_posGame[9] = new Vector3((m_right - m_sizeX / 2.0f), (centerY - m_sizeY * 1.5f), 0.0f);

        // The four board rows share one x, three cells left of centre, and are spaced one cell
        // height apart, symmetric about centreY.
        float deltaX = m_sizeX * 1.5f;
        m_board[0] = new Vector3((centerX - deltaX * 2.0f), (centerY + m_sizeY * 1.5f), 0.0f);
        m_board[1] = new Vector3((centerX - deltaX * 2.0f), (centerY + m_sizeY * 0.5f), 0.0f);
        m_board[2] = new Vector3((centerX - deltaX * 2.0f), (centerY - m_sizeY * 0.5f), 0.0f);
        m_board[3] = new Vector3((centerX - deltaX * 2.0f), (centerY - m_sizeY * 1.5f), 0.0f);


        for (int i = 0; i < m_userCnt; i++) {
            m_score[i] = 0;
        }
    }

    public static Vector3 GetCenter()
    {
        return new Vector3((m_left + m_right) / 2.0f, (m_top + m_bottom) / 2.0f, 0.0f);
    }
}
