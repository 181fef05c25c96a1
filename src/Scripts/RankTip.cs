/*
 * Runs a four-slot leaderboard strip for the current dungeon. It compares the rank stored in
 * GameData with the rank the stored best score earns against four configured pass scores, where 0
 * means outside the top four. ShowPanel first lays out the slots for the stored rank. When the two
 * ranks differ, it shifts displaced entries right with DOTween and drops the player's entry into
 * place through LevelResultWindow.DoMovePlayer. It then saves the new rank. SetSubItem and
 * SetSubRank fill one slot's labels, position, highlight and rank icon.
 */
using UnityEngine;
using DG.Tweening;

public class RankTip
{
    /// <summary>
    /// Root object; its children player_1 to player_4 are the four slots.
    /// </summary>
    private GameObject go;

    private GameObject player_1;
    private GameObject player_2;
    private GameObject player_3;
    private GameObject player_4;

    /// <summary>
    /// Slot x positions step by 150 from -225. pos5 lies past the fourth slot and is where the
    /// entry pushed off the board slides to.
    /// </summary>
    private Vector3 pos1 = new Vector3(-225f, -945f, 0f);
    private Vector3 pos2 = new Vector3(-75f, -945f, 0f);
    private Vector3 pos3 = new Vector3(75f, -945f, 0f);
    private Vector3 pos4 = new Vector3(225f, -945f, 0f);
    private Vector3 pos5 = new Vector3(375f, -945f, 0f);

    /// <summary>
    /// Added to a slot position to get the point above it where the player's drop-in animation
    /// starts.
    /// </summary>
    private Vector3 up = new Vector3(0f, 150f, 0f);


    public RankTip(GameObject mGo)
    {
        go = mGo;

        player_1 = Utils.Find(go, "player_1");
        player_2 = Utils.Find(go, "player_2");
        player_3 = Utils.Find(go, "player_3");
        player_4 = Utils.Find(go, "player_4");

    }

    public void ShowPanel(bool isShow)
    {
        go.SetActive(isShow);
        if (isShow)
        {
            // maxRank is the rank saved earlier for this dungeon. curScore is the stored best
            // score, ranked below against the four thresholds.
            int maxRank = GameData.GetMaxRank(MapWindow.curDungeonId);
            ConfigDungeonData config = ConfigDungeonDataMgr.Get(MapWindow.curDungeonId);
            int curScore = GameData.GetMaxScore(MapWindow.curDungeonId);

            int curRank = 0;
            // The comparisons are strict, so a score equal to a threshold takes the next rank
            // down. Example: with thresholds 900/700/500/300, a score of 700 gives rank 3 and 250
            // gives 0.
            if (curScore > config.pass_player1_score)
            {
                curRank = 1;
            }
            else if (curScore > config.pass_player2_score)
            {
                curRank = 2;
            }
            else if (curScore > config.pass_player3_score)
            {
                curRank = 3;
            }
            else if (curScore > config.pass_player4_score)
            {
                curRank = 4;
            }
            else
            {
                curRank = 0;
            }

            // Starting layout for the stored rank. The player's highlighted entry sits in slot
            // maxRank and configured entries fill the other slots in order. pass_player4 is shown
            // only when maxRank is outside 1 to 4.
            if (maxRank == 1)
            {
                // The player's score shows curScore when the ranks match; otherwise it shows
                // LevelResultWindow.PreMaxScore.
                SetSubItem(player_1, GameData.globalData.name, (maxRank == curRank ? curScore : SingletonWindow<LevelResultWindow>.Instance.PreMaxScore), pos1, true);
                SetSubItem(player_2, config.pass_player1_name, config.pass_player1_score, pos2, false);
                SetSubItem(player_3, config.pass_player2_name, config.pass_player2_score, pos3, false);
                SetSubItem(player_4, config.pass_player3_name, config.pass_player3_score, pos4, false);
            }
            else if (maxRank == 2)
            {
                SetSubItem(player_1, config.pass_player1_name, config.pass_player1_score, pos1, false);
                SetSubItem(player_2, GameData.globalData.name, (maxRank == curRank ? curScore : SingletonWindow<LevelResultWindow>.Instance.PreMaxScore), pos2, true);
                SetSubItem(player_3, config.pass_player2_name, config.pass_player2_score, pos3, false);
                SetSubItem(player_4, config.pass_player3_name, config.pass_player3_score, pos4, false);
            }
            else if (maxRank == 3)
            {
                SetSubItem(player_1, config.pass_player1_name, config.pass_player1_score, pos1, false);
                SetSubItem(player_2, config.pass_player2_name, config.pass_player2_score, pos2, false);
                SetSubItem(player_3, GameData.globalData.name, (maxRank == curRank ? curScore : SingletonWindow<LevelResultWindow>.Instance.PreMaxScore), pos3, true);
                SetSubItem(player_4, config.pass_player3_name, config.pass_player3_score, pos4, false);
            }
            else if (maxRank == 4)
            {
                SetSubItem(player_1, config.pass_player1_name, config.pass_player1_score, pos1, false);
                SetSubItem(player_2, config.pass_player2_name, config.pass_player2_score, pos2, false);
                SetSubItem(player_3, config.pass_player3_name, config.pass_player3_score, pos3, false);
                SetSubItem(player_4, GameData.globalData.name, (maxRank == curRank ? curScore : SingletonWindow<LevelResultWindow>.Instance.PreMaxScore), pos4, true);
            }
            else
            {
                SetSubItem(player_1, config.pass_player1_name, config.pass_player1_score, pos1, false);
                SetSubItem(player_2, config.pass_player2_name, config.pass_player2_score, pos2, false);
                SetSubItem(player_3, config.pass_player3_name, config.pass_player3_score, pos3, false);
                SetSubItem(player_4, config.pass_player4_name, config.pass_player4_score, pos4, false);
            }

            // Equal ranks keep the static layout, run no animation and save nothing.
            if (maxRank != curRank)
            {
                // Here slot 4 holds pass_player4. Entries from curRank to 3 move one slot right
                // and take the next rank icon, and slot 4 slides to pos5 and plays its Animation.
                // DoMovePlayer then reuses player_4 as the player's entry, dropping from curRank's
                // position plus up. Example, curRank 2: slot 2 goes to pos3 with rank 3, slot 3 to
                // pos4 with rank 4, and player_4 lands at pos2.
                if (maxRank == 0)
                {

                    if (curRank == 1)
                    {
                        SetSubRank(player_1, 2);
                        player_1.transform.DOLocalMove(pos2, 0.5f);
                        SetSubRank(player_2, 3);
                        player_2.transform.DOLocalMove(pos3, 0.5f);
                        SetSubRank(player_3, 4);
                        player_3.transform.DOLocalMove(pos4, 0.5f);
                        player_4.transform.DOLocalMove(pos5, 0.5f);

                        // player_4 must carry an Animation component, or GetComponent returns null
                        // here.
                        player_4.GetComponent<Animation>().Play();
                        SingletonWindow<LevelResultWindow>.Instance.StartCoroutine(SingletonWindow<LevelResultWindow>.Instance.DoMovePlayer(player_4, pos1 + up, pos1, 0.5f, GameData.globalData.name, curScore,1));

                    }
                    else if (curRank == 2)
                    {
                        SetSubRank(player_2, 3);
                        player_2.transform.DOLocalMove(pos3, 0.5f);
                        SetSubRank(player_3, 4);
                        player_3.transform.DOLocalMove(pos4, 0.5f);
                        player_4.transform.DOLocalMove(pos5, 0.5f);

                        player_4.GetComponent<Animation>().Play();
                        SingletonWindow<LevelResultWindow>.Instance.StartCoroutine(SingletonWindow<LevelResultWindow>.Instance.DoMovePlayer(player_4, pos2 + up, pos2,0.5f, GameData.globalData.name, curScore, 2));
                    }
                    else if (curRank == 3)
                    {
                        SetSubRank(player_3, 4);
                        player_3.transform.DOLocalMove(pos4, 0.5f);
                        player_4.transform.DOLocalMove(pos5, 0.5f);

                        player_4.GetComponent<Animation>().Play();
                        SingletonWindow<LevelResultWindow>.Instance.StartCoroutine(SingletonWindow<LevelResultWindow>.Instance.DoMovePlayer(player_4, pos3 + up, pos3, 0.5f, GameData.globalData.name, curScore, 3));

                    }
                    else if (curRank == 4)
                    {
                        player_4.transform.DOLocalMove(pos5, 0.5f);
                        player_4.GetComponent<Animation>().Play();
                        SingletonWindow<LevelResultWindow>.Instance.StartCoroutine(SingletonWindow<LevelResultWindow>.Instance.DoMovePlayer(player_4, pos4 + up, pos4, 0.5f, GameData.globalData.name, curScore, 4));
                    }
                    // The new rank is saved right after the animations start, so the next
                    // ShowPanel lays out from it.
                    GameData.SetMaxRank(MapWindow.curDungeonId, curRank);
                }
                else if (curRank < maxRank)
                {
                    // Slots i with curRank <= i < maxRank shift one place right. Example, maxRank
                    // 4 and curRank 2: slots 2 and 3 move to pos3 and pos4 with ranks 3 and 4.
                    for (int i = 1; i <= 4; i++)
                    {
                        if (i >= curRank && i < maxRank)
                        {
                            if (i == 1)
                            {
                                SetSubRank(player_1, 2);
                                player_1.transform.DOLocalMove(pos2, 0.5f);
                            }
                            else if (i == 2)
                            {
                                SetSubRank(player_2, 3);
                                player_2.transform.DOLocalMove(pos3, 0.5f);
                            }
                            else if (i == 3)
                            {
                                SetSubRank(player_3, 4);
                                player_3.transform.DOLocalMove(pos4, 0.5f);
                            }
                        }
                    }

                    // pos stays Vector3.zero when curRank is none of 1 to 3.
                    Vector3 pos = Vector3.zero;
                    if (curRank == 1)
                    {
                        pos = pos1;
                    }
                    else if (curRank == 2)
                    {
                        pos = pos2;
                    }
                    else if (curRank == 3)
                    {
                        pos = pos3;
                    }
                    // The player's own slot, at maxRank, is hidden before DoMovePlayer reuses it
                    // at pos. maxRank 1 has no branch here.
                    if (maxRank == 2)
                    {                        
                        player_2.SetActive(false);
                        SingletonWindow<LevelResultWindow>.Instance.StartCoroutine(SingletonWindow<LevelResultWindow>.Instance.DoMovePlayer(player_2,  pos + up, pos, 0.5f, GameData.globalData.name, curScore, curRank));
                    }
                    else if (maxRank == 3)
                    {
                        player_3.SetActive(false);
                        SingletonWindow<LevelResultWindow>.Instance.StartCoroutine(SingletonWindow<LevelResultWindow>.Instance.DoMovePlayer(player_3, pos + up, pos, 0.5f, GameData.globalData.name, curScore, curRank));
                    }
                    else if (maxRank == 4)
                    {
                        player_4.SetActive(false);
                        SingletonWindow<LevelResultWindow>.Instance.StartCoroutine(SingletonWindow<LevelResultWindow>.Instance.DoMovePlayer(player_4, pos + up, pos, 0.5f, GameData.globalData.name, curScore, curRank));
                    }
                    GameData.SetMaxRank(MapWindow.curDungeonId, curRank);
                }
            }
        }
    }

    public static void SetSubItem(GameObject go, string name, int score, Vector3 pos, bool me)
    {
        // The slot needs children named "name", "rank" and "bg". The "rank" label shows the score,
        // not the rank.
        Utils.Find<UILabel>(go, "name").text = name;
        Utils.Find<UILabel>(go, "rank").text = string.Format("{0}", score);
        go.transform.localPosition = pos;
        // me selects the first sprite, used for the player's own entry, and every other entry gets
        // the second.
        Utils.Find<UISprite>(go, "bg").spriteName = me ? "bg-laihangb001" : "bg-laihangb002";
    }

    public static void SetSubRank(GameObject go, int rank)
    {
        // The rank number is appended to the sprite name; for example, rank 3 gives "ico-paim003".
        go.transform.Find("rank_pic").gameObject.GetComponent<UISprite>().spriteName = string.Format("ico-paim00{0}", rank);
    }


}
