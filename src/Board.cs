/*
 * Keeps the four table rows of card objects and places played cards into them. Init must run
 * first. In the INIT state each placed card starts an empty row, and Process turns those four
 * starters face up. In the PROCESS state a card joins the row whose last card is the highest index
 * below its own. If there is no such row, the owner takes the row with the smallest penalty sum.
 * If the chosen row already holds five cards, the owner takes those first. CalcGameValue runs the
 * same choice without changing anything.
 */
using UnityEngine;
using System.Collections;

public static class Board 
{
	/// <summary>
	/// Within a row indices rise from first to last, because a card is only appended after a lower
	/// last card or into a just-emptied row.
	/// </summary>
	private static ArrayList[] m_cards = new ArrayList[4];
	
	public static void Init() 
	{
		for (int i = 0; i < 4; ++i)
		{
			m_cards[i] = new ArrayList();
		}
	}
	
	public static void AddCard(GameObject obj)  
	{
		int index = obj.GetComponent<Card>().GetIndex();
		// Zero marks the index as played; CalcGameValue counts the entries still at 1.
		Data.m_card[index - 1] = 0;
		
		if (Logic.m_state == Logic.STATE.INIT)
		{
			for (int i = 0; i < 4; ++i)
			{
				if (m_cards[i].Count <= 0) {
					m_cards[i].Add(obj);
					obj.SendMessage("MoveTo", Data.m_board[i], SendMessageOptions.DontRequireReceiver);

					return ;
				}
			}
			// With all four rows filled the card is not placed, though it is already marked played
			// above.
			return ;
		}
		
		if (Logic.m_state == Logic.STATE.PROCESS) {
			int num = obj.GetComponent<Card>().GetIndex();
			
			int max = 0;
			int	pos = -1;
			for (int i = 0; i < 4; ++i)
			{
				// Assumes every row is non-empty, which holds because a cleared row receives the
				// card at once. Example: card 23 with row ends 10, 20, 30, 5 picks the row ending
				// in 20.
				int tmp = ((GameObject)m_cards[i][m_cards[i].Count - 1]).GetComponent<Card>().GetIndex();
				if (num > tmp && tmp > max) {
					max = tmp;
					pos = i;
				}
			}
			
			User user = Logic.FindOwner(obj.GetComponent<Card>());
			
			// 갈곳이 없음
			if (pos == -1) {
				int penalty = 100;
				for (int i = 0; i < 4; ++i)
				{
					int sum = 0;
					for (int j = 0; j < m_cards[i].Count; ++j)
					{
						Card card = ((GameObject)m_cards[i][j]).GetComponent<Card>();
						sum += card.GetPenalty();
					}
					
					// Strict comparison keeps the earlier row on ties. The start value 100 exceeds
					// any five-card sum, at most 35.
					if (penalty > sum) {
						penalty = sum;
						pos = i;
					}
				}
				ProcessLine(user, pos);
			} else if (5 <= m_cards[pos].Count) {
				ProcessLine(user, pos);
			}
			
			// Count is read before Add, so the card lands 1.5 card widths past the last one. After
			// ProcessLine the count is 0 and it goes to the row start.
			obj.SendMessage("MoveTo", Data.m_board[pos] + new Vector3(Data.m_sizeX * 1.5f * m_cards[pos].Count, 0, 0), SendMessageOptions.DontRequireReceiver);


			m_cards[pos].Add(obj);
			
			user.RemoveCard(obj);
		}
	}

	public static void ProcessLine (User user, int line) {
		for (int i = 0; i < m_cards[line].Count; ++i)
		{
			user.GetPenaltyCard((GameObject)m_cards[line][i]);
		}
		m_cards[line].Clear();
	}
	
	public static void Process()
	{
		if (Logic.m_state == Logic.STATE.INIT) {
			for (int i = 0; i < 4; ++i)
			{
				Card back = ((GameObject)m_cards[i][0]).GetComponent<Card>();
				back.SendMessage("FaceUp", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
		
	/// <summary>
	/// Sets buffer to 100 when playing the card forces a take; penalty is then the cheapest row
	/// sum. Otherwise penalty is the target row's sum and buffer is the unplayed indices above the
	/// row end up to the card, minus the free slots. Example: row 12,17 with card 20 and indices
	/// 18–20 all still 1 gives 3 − (5 − 2) = 0.
	/// </summary>
	public static void CalcGameValue(GameObject obj, out int buffer, out int penalty) 
	{
		int num = obj.GetComponent<Card>().GetIndex();
		
		int max = 0;
		int	pos = -1;
		for (int i = 0; i < 4; ++i)
		{
			int tmp = ((GameObject)m_cards[i][m_cards[i].Count - 1]).GetComponent<Card>().GetIndex();
			if (num > tmp && tmp > max) {
				max = tmp;
				pos = i;
			}
		}
			
		if (pos == -1) {
			buffer = 100;
			
			penalty = 100;
			for (int i = 0; i < 4; ++i)
			{
				int sum = 0;
				for (int j = 0; j < m_cards[i].Count; ++j)
				{
					Card card = ((GameObject)m_cards[i][j]).GetComponent<Card>();
					sum += card.GetPenalty();
				}
				
				if (penalty > sum) {
					penalty = sum;
				}
			}
		} else {
			buffer = 0;
			penalty = 0;
			for (int j = 0; j < m_cards[pos].Count; ++j)
			{
				Card card = ((GameObject)m_cards[pos][j]).GetComponent<Card>();
				penalty += card.GetPenalty();
			}
			
			if (5 <= m_cards[pos].Count) {
				buffer = 100;
			} else {
				Card back = ((GameObject)m_cards[pos][m_cards[pos].Count - 1]).GetComponent<Card>();
				int min = back.GetIndex();
				for (int i = min + 1; i <= num; ++i)
				{
					if (Data.m_card[i - 1] == 1) {
						buffer += 1;
					}
				}
				buffer -= 5 - m_cards[pos].Count;
			}
		}
	}
}
