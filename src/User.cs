/*
 * Holds one seat's hand of card GameObjects and places each card by sending it MoveTo. AddCard
 * stacks each new card at the seat's point in Data.m_pos with a small per-card offset. Process
 * lays the hand out from Data.m_posGame: it sorts first when Logic is in INIT, fans seat 0's cards
 * into a centred row one at a time, and turns them face up on the initial deal. SetInfo sets the
 * seat index that every method uses, which stays 0 until it is called.
 */
using UnityEngine;
using System.Collections;

public class User
{
    /// <summary>
    /// Seat index into Data.m_pos, Data.m_posGame and Data.m_score; seat 0 gets the fanned, face-up
    /// layout.
    /// </summary>
    private int m_index;

    /// <summary>
    /// Card GameObjects, each expected to carry a Card component; list order is the layout order.
    /// </summary>
    private ArrayList m_cards = new ArrayList();

    public User()
    {
    }

    public void SetInfo(int index)
    {
        m_index = index;
    }

    public void AddCard(GameObject obj)
    {
        this.m_cards.Add(obj);

        Vector3 pos = Data.m_pos[m_index];
        // The nth added card is offset by 0.1 times n-1 on each axis; e.g. the third card sits 0.2
        // right, 0.2 lower and at z 0.2 less than the base.
        pos.x += 0.1f * (this.m_cards.Count - 1);
        pos.y -= 0.1f * (this.m_cards.Count - 1);
        pos.z -= 0.1f * (this.m_cards.Count - 1);

        // With DontRequireReceiver, an object that has no MoveTo handler is skipped without an
        // error.
        obj.SendMessage("MoveTo", pos, SendMessageOptions.DontRequireReceiver);
    }

    public IEnumerator Process()
    {
        bool bInit = false;

        // The state is read once when Process starts, so both the sort and the later face-up flip
        // depend on INIT at that moment.
        if (Logic.m_state == Logic.STATE.INIT)
        {
            bInit = true;
            this.Sort();
        }

        if (m_index != 0)
        {
            for (int i = 0; i < this.m_cards.Count; i++)
            {
                GameObject obj = (GameObject)m_cards[i];

                Vector3 pos = Data.m_posGame[m_index];
                pos.x += 0.1f * i;
                pos.y -= 0.1f * i;
                // Unlike x and y, z is set outright rather than offset from the base, so card i
                // always ends at z of -0.1 times i.
                pos.z = -0.1f * i;

                obj.SendMessage("MoveTo", pos, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            Vector3 pos = Data.m_posGame[0];
            float gap = Data.m_sizeX;

            // Moves the start left by half the row width so the row is centred on the base; e.g. 5
            // cards with gap 1 run from x-2 to x+2.
            pos.x -= gap * ((m_cards.Count - 1) / 2f);

            for (int i = 0; i < this.m_cards.Count; i++)
            {
                Card card = ((GameObject)m_cards[i]).GetComponent<Card>();
                pos.z = -0.1f * i;
                card.SendMessage("MoveTo", pos, SendMessageOptions.DontRequireReceiver);
                pos.x += gap;

                // The 0.05 s pause per card sends the cards out one after another; the waits only
                // take effect when Process runs as a coroutine.
                yield return new WaitForSeconds(0.05f);
            }

            if (bInit)
            {
                // On the initial deal only, FaceUp is sent to every card after a further 0.3 s.
                yield return new WaitForSeconds(0.3f);

                for (int i = 0; i < this.m_cards.Count; i++)
                {
                    Card card = ((GameObject)m_cards[i]).GetComponent<Card>();
                    card.SendMessage("FaceUp", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    private void Sort()
    {
        // Each position is compared with every later one and swapped whenever the later index is
        // lower, so after pass i, position i holds the lowest remaining index.
        for (int i = 0; i < this.m_cards.Count - 1; i++)
        {
            for (int j = i + 1; j < this.m_cards.Count; j++)
            {
                Card card1 = ((GameObject)m_cards[i]).GetComponent<Card>();
                Card card2 = ((GameObject)m_cards[j]).GetComponent<Card>();

                if (card1.GetIndex() > card2.GetIndex())
                {
                    // These four steps swap positions i and j; e.g. [A,B,C] with i=0, j=2 becomes
                    // [A,B,C,A], then [B,C,A], then [C,B,C,A], then [C,B,A].
                    this.m_cards.Insert(j + 1, this.m_cards[i]);
                    this.m_cards.RemoveAt(i);
                    this.m_cards.Insert(i, this.m_cards[j - 1]);
                    this.m_cards.RemoveAt(j);
                }
            }
        }
    }

    public bool IsOwn(Card card)
    {
        for (int i = 0; i < this.m_cards.Count; i++)
        {
            // Matches by reference against the card's own GameObject.
            if ((GameObject)this.m_cards[i] == card.gameObject)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the card with the lowest buffer from Board.CalcGameValue, breaking ties by the lower
    /// penalty. On a full tie the earliest card wins. Throws if the hand is empty.
    /// </summary>
    public GameObject SelectCard()
    {
        GameObject selectCard = (GameObject)this.m_cards[0];
        // A card replaces the first-card default only if its buffer is below 101, or equals 101
        // with a penalty below 101.
        int minBuffer = 101;
        int minPenalty = 101;

        for (int i = 0; i < this.m_cards.Count; i++)
        {
            int buffer = 0;
            int penalty = 0;

            GameObject obj = (GameObject)this.m_cards[i];

            Board.CalcGameValue(obj, out buffer, out penalty);

            if (minBuffer > buffer)
            {
                minBuffer = buffer;
                minPenalty = penalty;
                selectCard = obj;
            }
            else if (minBuffer == buffer)
            {
                if (minPenalty > penalty)
                {
                    minBuffer = buffer;
                    minPenalty = penalty;
                    selectCard = obj;
                }
            }
        }

        return selectCard;
    }

    public void RemoveCard(GameObject obj)
    {
        // ArrayList.Remove drops only the first matching reference and does nothing if the card is
        // absent.
        this.m_cards.Remove(obj);
    }

    public void GetPenaltyCard(GameObject obj)
    {
        // The card is sent to this seat's point in Data.m_pos and then told to destroy itself.
        obj.SendMessage("MoveTo", Data.m_pos[m_index], SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);

        // The penalty adds to this seat's total, but the card stays in m_cards until RemoveCard is
        // called.
        Data.m_score[m_index] += obj.GetComponent<Card>().GetPenalty();
    }
}
