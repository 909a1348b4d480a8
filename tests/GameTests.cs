using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the levels and the prefab that the host registers, with taps and frames through the
/// engine stand-in, and the saved files in a new folder per test.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty temporary
    /// folder, which SavedFile resolves file names against.
    /// </summary>
    string m_data = Directory.CreateTempSubdirectory().FullName;

    public GameTests()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_data);
        // Logic.m_state is static and outlives a test, so an end state such as FINISH from an
        // earlier test would otherwise carry into this one.
        Logic.m_state = Logic.STATE.BEFORE_AD;
        Program.Register();
    }

    /// <summary>
    /// One frame after loading lets Engine.LastFrame show the new level before Press, Labels or
    /// Cards read it.
    /// </summary>
    static void Load(string level)
    {
        Application.LoadLevel(level);
        Engine.Frame();
    }

    /// <summary>
    /// Finds the button by its texture name in the last frame and taps its centre; First throws if
    /// that button was not drawn in that frame, which fails the test.
    /// </summary>
    static void Press(string texture)
    {
        Rect rect = Engine.LastFrame.First(s => s.kind == "button" && s.text == texture).rect;
        Engine.Tap(rect.x + rect.width / 2.0f, rect.y + rect.height / 2.0f);
    }

    /// <summary>
    /// Label texts in draw order; the high-score tests pick the lists out of this by position.
    /// </summary>
    static List<string> Labels()
    {
        return Engine.LastFrame.Where(s => s.kind == "label").Select(s => s.text).ToList();
    }

    static List<Shown> Cards()
    {
        return Engine.LastFrame.Where(s => s.kind == "object").ToList();
    }

    static Card CardOf(Shown shown)
    {
        return shown.gameObject.GetComponent<Card>();
    }

    /// <summary>
    /// Reads a private field by name through reflection; a wrong name makes GetField return null
    /// and the cast or GetValue throw.
    /// </summary>
    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    static T Static<T>(Type type, string name)
    {
        return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>
    /// Seat 0 of Logic's user array is the human player; its cards come back sorted left to right
    /// by screen x.
    /// </summary>
    static List<Shown> PlayerCards()
    {
        User player = Static<User[]>(typeof(Logic), "m_user")[0];
        return Cards().Where(s => Logic.FindOwner(CardOf(s)) == player).OrderBy(s => s.rect.x).ToList();
    }

    /// <summary>
    /// DontRequireReceiver lets the number be set without an error if no component handles
    /// SetIndex.
    /// </summary>
    static Card MakeCard(int index)
    {
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/pf_Card"));
        obj.SendMessage("SetIndex", index, SendMessageOptions.DontRequireReceiver);
        return obj.GetComponent<Card>();
    }

    /// <summary>
    /// Each round taps the player's leftmost card at its rect origin, then runs seven simulated
    /// seconds so that every seat's play is resolved before the next tap.
    /// </summary>
    static void PlayRounds(int rounds)
    {
        for (int i = 0; i < rounds; i++) {
            Shown card = PlayerCards()[0];
            Engine.Tap(card.rect.x, card.rect.y);
            Engine.Run(7.0f);
        }
    }

    string SavedFile(string name)
    {
        return Path.Combine(m_data, name);
    }

    [Fact]
    public void TitleStartButtonLoadsTheGame()
    {
        Load("Title");
        Press("btn_Start");
        // The press loads the game level; one more frame lets it draw its score text.
        Engine.Frame();
        Assert.Contains(Engine.LastFrame, s => s.kind == "text" && s.text.StartsWith("[Score]"));
    }

    [Fact]
    public void TitleHighScoreShowsTheSavedListsAndBackClosesThem()
    {
        Load("Title");
        Press("btn_HighScore");
        // With no saved file both lists show ten empty places, so there are twenty labels ending
        // in ". -----".
        Assert.Equal(20, Labels().Count(l => l.EndsWith(". -----")));
        Press("btn_Back");
        Engine.Frame();
        Assert.DoesNotContain("Min", Labels());

        // File format is a pair count, then each pair as a min-list entry followed by a max-list
        // entry; here the pairs (5, 9) and (9, 5) give min list 5, 9 and max list 9, 5.
        File.WriteAllText(SavedFile("HighScore.txt"), "2\n5\n9\n9\n5\n");
        Press("btn_HighScore");
        // Labels 0 and 1 are the Min and Max headings and labels 2 to 11 hold the min list, so the
        // max list starts at label 12.
        Assert.Equal("Min Max 1. 5 pts 2. 9 pts 3. -----", string.Join(" ", Labels().Take(5)));
        Assert.Equal("1. 9 pts 2. 5 pts 3. -----", string.Join(" ", Labels().Skip(12).Take(3)));
    }

    [Fact]
    public void GameStartShowsTheAdThenDealsTenCardsASeatAndOneARow()
    {
        Load("6Take");
        // Ten simulated seconds cover both the ad and the deal.
        Engine.Run(10.0f);
        Assert.Equal(Logic.STATE.PLAY, Logic.m_state);

        List<Shown> cards = Cards();
        // 104 cards are drawn: 100 in ten hands of ten, plus four on the rows.
        Assert.Equal(104, cards.Count);
        foreach (User user in Static<User[]>(typeof(Logic), "m_user")) {
            Assert.Equal(10, cards.Count(s => Logic.FindOwner(CardOf(s)) == user));
        }
        ArrayList[] rows = Static<ArrayList[]>(typeof(Board), "m_cards");
        Assert.All(rows, row => Assert.Single(row));
        List<Shown> faceUp = cards.Where(s => !s.text.StartsWith("tex_CardBack")).ToList();
        // Face-up means any texture other than the card back: the four row cards plus the player's
        // ten, 14 in all.
        Assert.Equal(14, faceUp.Count);
        Assert.All(rows, row => Assert.Contains(faceUp, s => s.gameObject == (GameObject)row[0]));

        List<int> hand = PlayerCards().Select(s => CardOf(s).GetIndex()).ToList();
        // Ordering the hand by screen x must equal ordering it by number, so the hand is laid out
        // in rising order.
        Assert.Equal(hand.OrderBy(n => n), hand);
        Assert.All(PlayerCards(), s => Assert.Contains(s, faceUp));
    }

    [Fact]
    public void RoundsPlaceEachCardByTheRulesAndARowCardTapDoesNothing()
    {
        Load("6Take");
        Engine.Run(10.0f);
        User[] users = Static<User[]>(typeof(Logic), "m_user");
        // A row card has no owner; tapping it must not start a round, so the state stays PLAY.
        Shown rowCard = Cards().First(s => Logic.FindOwner(CardOf(s)) == null);
        Engine.Tap(rowCard.rect.x, rowCard.rect.y);
        Engine.Run(1.0f);
        Assert.Equal(Logic.STATE.PLAY, Logic.m_state);

        bool belowEvery = false;
        bool sixth = false;
        // Plays rounds until both take cases have happened at least once: a card lower than every
        // row's last card, and a card that would become a row's sixth.
        while (!(belowEvery && sixth)) {
            // Snapshots the rows as Card lists, the seat of every card still in a hand, and the
            // scores, all taken before the round.
            List<Card>[] rows = Static<ArrayList[]>(typeof(Board), "m_cards").Select(r => r.Cast<GameObject>().Select(o => o.GetComponent<Card>()).ToList()).ToArray();
            Dictionary<Card, int> seats = Cards().Select(CardOf).Where(c => Logic.FindOwner(c) != null).ToDictionary(c => c, c => Array.IndexOf(users, Logic.FindOwner(c)));
            int[] scores = (int[])Data.m_score.Clone();
            Card mine = CardOf(PlayerCards()[0]);
            PlayRounds(1);

            // The cards that left a hand this round, in placing order with the smallest number
            // first; each seat, the player included, must have played exactly one.
            List<Card> played = seats.Keys.Where(c => Logic.FindOwner(c) == null).OrderBy(c => c.GetIndex()).ToList();
            Assert.Equal(Enumerable.Range(0, 10), played.Select(c => seats[c]).OrderBy(s => s));
            Assert.Contains(mine, played);
            foreach (Card card in played) {
                // Model of the placing rule: a card goes to the row whose last card is the highest
                // one below it. For rows ending 10, 21, 31 and 41, card 25 goes to the row ending
                // 21. With no such row, it goes to the row with the smallest penalty sum, and
                // OrderBy being stable picks the lowest row index on ties.
                int[] below = Enumerable.Range(0, 4).Where(r => rows[r].Last().GetIndex() < card.GetIndex()).ToArray();
                int pos = below.Length > 0 ? below.OrderByDescending(r => rows[r].Last().GetIndex()).First()
                    : Enumerable.Range(0, 4).OrderBy(r => rows[r].Sum(c => c.GetPenalty())).First();
                belowEvery |= below.Length == 0;
                sixth |= below.Length > 0 && rows[pos].Count == 5;
                // Taking a row, because no row fits or because the card would be its sixth, adds
                // the row's penalty sum to that seat's score, and the card starts the row afresh.
                if (below.Length == 0 || rows[pos].Count == 5) {
                    scores[seats[card]] += rows[pos].Sum(c => c.GetPenalty());
                    rows[pos].Clear();
                }
                rows[pos].Add(card);
            }
            ArrayList[] after = Static<ArrayList[]>(typeof(Board), "m_cards");
            for (int r = 0; r < 4; r++) {
                // The model's rows, its scores and the score text it implies must all match the
                // game after the round.
                Assert.Equal(rows[r].Select(c => c.gameObject), after[r].Cast<GameObject>());
            }
            Assert.Equal(scores, Data.m_score);
            string text = Engine.LastFrame.First(s => s.kind == "text").text;
            Assert.Equal("[Score]\n" + string.Concat(Enumerable.Range(0, 10).Select(i => Data.m_name[i] + ": " + scores[i] + "\n")), text);
        }
    }

    [Fact]
    public void GameEndShowsTheResultThenRestartAndExitSaveTheScores()
    {
        string file = SavedFile("HighScore.txt");
        // One saved pair, with min 1000 and max -1, so the game score sorts first in both lists.
        File.WriteAllText(file, "1\n1000\n-1\n");
        Load("6Take");
        Engine.Run(10.0f);
        PlayRounds(10);
        Assert.Equal(Logic.STATE.FINISH, Logic.m_state);
        int score = Data.m_score[0];
        // Rank counts the seats with a strictly lower score: scores 12, 5, 20 and 12 for seats 0
        // to 3 give rank 1 + 1 = 2.
        int rank = 1 + Data.m_score.Count(s => score > s);
        Assert.Contains(Labels(), l => l.StartsWith("Result : " + rank) && l.EndsWith(" place - " + score + " pts"));
        // On the result screen the min list starts at label 3 and the max list at label 13.
        Assert.Equal("1. " + score + " pts 2. 1000 pts", string.Join(" ", Labels().Skip(3).Take(2)));
        Assert.Equal("1. " + score + " pts 2. -1 pts", string.Join(" ", Labels().Skip(13).Take(2)));

        Press("btn_Restart");
        // Restart saves before reloading: count 2, then the new pair (score, score) ahead of the
        // old pair (1000, -1).
        Assert.Equal("2\n" + score + "\n" + score + "\n1000\n-1\n", File.ReadAllText(file));
        Engine.Run(10.0f);
        Assert.Equal(Logic.STATE.PLAY, Logic.m_state);
        Assert.Equal(10, PlayerCards().Count);
        Assert.All(Data.m_score, s => Assert.Equal(0, s));

        PlayRounds(10);
        Press("btn_Exit");
        // Exit saves again, now three pairs, and the title's Start button is drawn after one
        // frame.
        Assert.StartsWith("3\n", File.ReadAllText(file));
        Engine.Frame();
        Assert.Contains(Engine.LastFrame, s => s.kind == "button" && s.text == "btn_Start");
    }

    [Fact]
    public void AdmobCallsBackWhenTheAdClosesAndSkipsAfterAnUnfinishedShow()
    {
        string file = SavedFile("searer.txt");
        Load("6Take");
        File.WriteAllText(file, "0\n0\n0\n");
        bool called = false;
        // With the counter file at 0, 0, 0, the callback runs only after a frame, and the file
        // becomes 0, 1, 1.
        Admob.Show(() => called = true);
        Engine.Frame();
        Assert.True(called);
        Assert.Equal("0\n1\n1\n", File.ReadAllText(file));

        // With the first line at 1, Show calls back at once without a frame; the first line drops
        // to 0 and the third rises from 1 to 2.
        File.WriteAllText(file, "1\n1\n1\n");
        called = false;
        Admob.Show(() => called = true);
        Assert.True(called);
        Assert.Equal("0\n1\n2\n", File.ReadAllText(file));
    }

    [Fact]
    public void CardPenaltyFollowsItsNumber()
    {
        // Matched by position: 55 gives 7, 22 gives 5, 30 gives 3, 15 gives 2, and 7 gives 1.
        Assert.Equal(new[] { 7, 5, 3, 2, 1 }, new[] { 55, 22, 30, 15, 7 }.Select(n => MakeCard(n).GetPenalty()));
    }

    [Fact]
    public void ComputerPlaysTheLowestBufferThenTheLowestPenalty()
    {
        // Builds the board without a level: state INIT and every Data.m_card entry set to 1 before
        // Board.Init, then the cards are added.
        Logic.m_state = Logic.STATE.INIT;
        Array.Fill(Data.m_card, 1);
        Board.Init();
        // With the four rows dealt, a fifth card is only marked as seen: 24 then ties with 12.
        foreach (int n in new[] { 10, 21, 31, 41, 22 }) {
            Board.AddCard(MakeCard(n).gameObject);
        }
        User user = new User();
        // Seat 1 holds 5, 12, 24 and 50 against rows ending 10, 21, 31 and 41.
        user.SetInfo(1);
        foreach (int n in new[] { 5, 12, 24, 50 }) {
            user.AddCard(MakeCard(n).gameObject);
        }
        Assert.Equal(24, user.SelectCard().GetComponent<Card>().GetIndex());

        int buffer, penalty;
        // A card below every row's last card reports buffer 100 with penalty 1.
        Board.CalcGameValue(MakeCard(5).gameObject, out buffer, out penalty);
        Assert.Equal((100, 1), (buffer, penalty));
    }

    /// <summary>
    /// Puts the score into seat 0, then calls the private LoadHighScore on a new Logic component,
    /// so the lists can be read without loading a level.
    /// </summary>
    static Logic LoadHighScore(int score)
    {
        Data.m_score[0] = score;
        Logic logic = new GameObject("Logic").AddComponent<Logic>();
        typeof(Logic).GetMethod("LoadHighScore", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, null);
        return logic;
    }

    static string Lists(Logic logic)
    {
        return string.Join(" ", Field<ArrayList>(logic, "m_listMinScore").Cast<object>()) + " / " + string.Join(" ", Field<ArrayList>(logic, "m_listMaxScore").Cast<object>())
            + " @" + Field<int>(logic, "m_minScoreNow") + "," + Field<int>(logic, "m_maxScoreNow");
    }

    [Fact]
    public void HighScoreListsKeepTheirOrderAndSaveAtMostTenPairs()
    {
        string file = SavedFile("HighScore.txt");
        // With no file, each list holds only the current score, at index 0.
        Assert.Equal("7 / 7 @0,0", Lists(LoadHighScore(7)));

        File.WriteAllText(file, "3\n5\n12\n9\n9\n12\n5\n");
        // Pairs (5, 12), (9, 9) and (12, 5) plus score 9; position 1 is the first of the two 9s in
        // both lists.
        Assert.Equal("5 9 9 12 / 12 9 9 5 @1,1", Lists(LoadHighScore(9)));
        // A bad line ends the read; the pairs before it are kept.
        File.WriteAllText(file, "3\n5\n12\n9\nx\n");
        Assert.Equal("5 9 / 12 9 @1,1", Lists(LoadHighScore(9)));

        string ten = "10\n" + string.Concat(Enumerable.Range(1, 10).Select(i => i + "\n" + (101 - i) + "\n"));
        File.WriteAllText(file, ten);
        Logic logic = LoadHighScore(50);
        // Ten saved pairs fill indexes 0 to 9, so score 50 lands at index 10 in both lists, giving
        // eleven entries each.
        Assert.Equal("1 2 3 4 5 6 7 8 9 10 50 / 100 99 98 97 96 95 94 93 92 91 50 @10,10", Lists(logic));
        // Deleting the file first shows that SaveHighScore writes it. Only the first ten pairs are
        // saved, so the score at index 10 is dropped and the output equals the input.
        File.Delete(file);
        typeof(Logic).GetMethod("SaveHighScore", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, null);
        Assert.Equal(ten, File.ReadAllText(file));
    }
}
