/*
 * Runs a two-phase guild boss raid on top of GameBase, with the first-phase boss in link 0 and the
 * second-phase boss in link 1. DelayStart records each player's health, waits, pauses regen and
 * runs the stage quest check, whose callback plays the entry direction. StageDirection makes the
 * boss immortal and puts it in its direction state; OnDirectionWasFinished then starts the game
 * after the entry direction, or swaps in the second boss after the phase direction. Update adds up
 * play time and checks it against the dungeon time limit, which is halved for phase one. A timeout
 * in phase one forces the phase direction, and a timeout after that calls TimeOver. SetGameData
 * saves health and boss stats only once, guarded by bSaveData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildraidGame : GameBase
{
    public enum DirectionType
    {
        Direct_Entry,
        Direct_Phase,
        Direct_None,
    }

    protected bool bIsDirection = false;    //  step 에 대한 진행 인트로 연출인지 여부
    /// <summary>
    /// Returns true from StageDirection until OnDirectionWasFinished clears it.
    /// </summary>
    public bool GetDirectionStatus()
    {
        return bIsDirection;
    }

    /// <summary>
    /// Holds the most recent argument to StageDirection; its default is Direct_Entry, and Update
    /// treats any value other than Direct_Phase as phase one.
    /// </summary>
    protected DirectionType enLatestDirection;

    /// <summary>
    /// Health is saved before the delay, so the stored values reflect the state at the start of the
    /// game.
    /// </summary>
    public override IEnumerator DelayStart(float fTime)
    {
        foreach (LDPlayerController playData in teamController.PlayerList)
        {
            Singleton<GameManager>.instance.GamedataManager.SetCharacterHealth(playData.GetLDPawnStat().GroupIdx, (int)playData.GetLDPawnStat().HP, playData);
        }

        yield return new WaitForSeconds(fTime);

        // Regen is paused before the quest check, and nothing in this method unpauses it.
        teamController.SetRegenPause(true);

        // The callback ignores its arguments, and the entry direction starts only from inside this
        // callback; link number 0 is passed.
        Singleton<GameManager>.instance.QuestManager.CheckQuest(
            QuestManager.QuestCheckType.CHECK_STAGE,
            (_bRefresh, _QuestId, _LastStep) => 
            {
                StageDirection(DirectionType.Direct_Entry);
            },
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID,
            0,
            0);
    }

    /// <summary>
    /// Once set by SetGameData it is never reset in this class, so every later SetGameData call
    /// returns at once.
    /// </summary>
    bool bSaveData = false;
    public virtual void StageDirection(DirectionType enDirectionType)
    {
        bIsDirection = true;

        // All setup depends on the link-0 boss; the link-1 boss is hidden only on entry, and
        // OnDirectionWasFinished shows it again after the phase direction.
        LDPlayerController playerController = GetBossDragonPlayer(0);
        if (playerController != null)
        {
            if (enDirectionType == DirectionType.Direct_Entry)
            {
                GetBossDragonPlayer(1).GetPossessePawn().gameObject.SetActive(false);
            }

            playerController.affectorController.RemoveAffector(1);

            // Paired with RemoveCondition in OnDirectionWasFinished, so the boss holds IMMORTAL
            // only while a direction plays.
            playerController.GetLDPawnStat().ApplyCondition(TypeConverter.TYPE.IMMORTAL);
            playerController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Direction), true);
        }

        enLatestDirection = enDirectionType;
    }

    /// <summary>
    /// Takes the first player of the link team at the given phase index; the index must be within
    /// UseLinkList and that team must not be empty, or the list access throws.
    /// </summary>
    public LDPlayerController GetBossDragonPlayer(int iPhaseIndex)
    {
        return UseLinkList[iPhaseIndex].LinkTeam.PlayerList[0];
    }

    public override void ClearGame()
    {
        base.ClearGame();

        // This runs after base.ClearGame, and because of the bSaveData guard only the first
        // SetGameData call in a game records anything.
        SetGameData();
    }

    //  임시 저장할 데이터 저장
    public override void SetGameData()
    {
        if (bSaveData)
            return;

        foreach (LDPlayerController playData in teamController.PlayerList)
        {
            Singleton<GameManager>.instance.GamedataManager.SetCharacterHealth(playData.GetLDPawnStat().GroupIdx, (int)playData.GetLDPawnStat().HP, playData);
        }

        // Dead players are stored with health 0 rather than their last HP value.
        foreach (LDPlayerController playData in teamController.DiePlayerList)
        {
            Singleton<GameManager>.instance.GamedataManager.SetCharacterHealth(playData.GetLDPawnStat().GroupIdx, 0, playData);
        }

        // 길드 보스. (마지막스테이지면 마지막거 카운트) 다른 스테이지는 First 만
        int _linkIdx = Mathf.Min(UseLinkList.Count - 1, CurrentLink);
        // Clamps the link index to the last link: with two links and CurrentLink 2 it reads link
        // 1, and with CurrentLink 0 it reads link 0. Stats are taken from that team's first player
        // only.
        if (UseLinkList[_linkIdx].LinkTeam.PlayerList.Count > 0)
        {
            List<int> statsList = new List<int>();
            // The array order is basic attack, then basic defence; both values are truncated to
            // int.
            statsList.Add((int)UseLinkList[_linkIdx].LinkTeam.PlayerList[0].GetLDPawnStat().GetBasicAttackDamage());
            statsList.Add((int)UseLinkList[_linkIdx].LinkTeam.PlayerList[0].GetLDPawnStat().GetBasicDefence());
            Singleton<GameManager>.instance.GamedataManager.SetBossStat(statsList.ToArray());
        }

        bSaveData = true;
    }

    public virtual void OnDirectionWasFinished()
    {
        bIsDirection = false;

        LDPawn bossDragon = GetBossDragonPlayer(0).GetLDPawn();
        // IMMORTAL is removed in both branches, before the branch decides between starting the
        // game and swapping bosses.
        bossDragon.kLDPlayerController.GetLDPawnStat().RemoveCondition(TypeConverter.TYPE.IMMORTAL);
        if (enLatestDirection == DirectionType.Direct_Entry)
        {
            GameStart();
            // Entry Direction 이었다면 Phase 1 재생 어니메이션으로 넘어간다.
            LDPlayerController playerController = GetBossDragonPlayer(0);
            if (playerController != null)
            {
                LDPawn pLDPawn = playerController.GetLDPawn();
                if (pLDPawn != null)
                {
                    // After the entry direction, the link-0 boss's direction animation is replaced
                    // with override clip 1.
                    pLDPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Direction, 1);
                }
            }
        }
        else
        {
            // The first boss's remaining HP is copied into the clan monster data before its
            // GameObject is destroyed below.
            Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health = (long)bossDragon.kLDPlayerController.GetLDPawnStat().HP;

            UITransitionor.SetDirectionUI(true);
            GetBossDragonPlayer(1).GetPossessePawn().gameObject.SetActive(true);
            Destroy(bossDragon.gameObject);
            // The boss is removed from link 0's PlayerList before TeamAllDie is called on that
            // link, so the team is already empty when that call runs.
            UseLinkList[0].LinkTeam.PlayerList.Remove(UseLinkList[0].LinkTeam.PlayerList[0]);
            UseLinkList[0].TeamAllDie();
        }
    }

    public override void Update()
    {
        // Once the game is cleared, timing stops, but both team updates at the end of this method
        // still run every frame.
        if (!isGameClear)
        {
            if (teamController.CurrentLinkGroup != null &&
                teamController.CurrentLinkGroup.IsLinkLive())
            {
                // Play time grows only while the current link group is alive, so time spent
                // between links or during a direction with no live link does not count.
                Singleton<GameManager>.instance.GamedataManager.AddPlayTime(Time.deltaTime);
            }

            if (Singleton<GameManager>.instance.GamedataManager.IsUseAbleTimeOver())
            {
                // Nothing in this class resets play time between phases. With a TimeLimit of 120,
                // phase one times out once play time passes 60; after the phase direction the
                // limit becomes 120 against the same running total.
                float fTimeLimit = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.TimeLimit * (enLatestDirection == DirectionType.Direct_Phase ? 1f : 0.5f);
                if (Singleton<GameManager>.instance.GamedataManager.GetPlayTime() > fTimeLimit)
                {
                    //  Phase_1 제한 시간 안에 다 못 깼을 경우
                    if (enLatestDirection == DirectionType.Direct_Entry)
                    {
                        UITransitionor.SetDirectionUI(false);

                        // 갔다 온 링크를 지운다.
                        if (teamController.CurrentLinkGroup != null)
                        {
                            //  현재 LinkList 지우기
                            teamController.CurrentLinkGroup.LinkTeam.CurrentLinkGroup = null;
                            // Before the phase direction, the link is detached: the enemy team's
                            // link reference is cleared, and every enemy and own player drops its
                            // target and goes back to its default state.
                            for (int linkController = 0; linkController < teamController.CurrentLinkGroup.LinkTeam.PlayerList.Count; linkController++)
                            {
                                teamController.CurrentLinkGroup.LinkTeam.PlayerList[linkController].SetTarget(null);
                                teamController.CurrentLinkGroup.LinkTeam.PlayerList[linkController].OnInitDefaultState();
                            }
                            teamController.CurrentLinkGroup = null;

                            for (int playerController = 0; playerController < teamController.PlayerList.Count; playerController++)
                            {
                                teamController.PlayerList[playerController].SetTarget(null);
                                teamController.PlayerList[playerController].OnInitDefaultState();
                                teamController.PlayerList[playerController].affectorController.RemoveAffector(1);
                            }
                        }

                        // This sets enLatestDirection to Direct_Phase, so this branch can run only
                        // once; later timeouts go to TimeOver.
                        StageDirection(DirectionType.Direct_Phase);
                    }
                        //  전체 제한 시간 안에 다 못 깼을 경우
                    else
                    {
                        TimeOver();
                    }
                }
            }
        }

        teamController.OnUpdate();

        // Every link team is ticked, not only the current one.
        for (int a = 0; a < UseLinkList.Count; a++)
        {
            UseLinkList[a].LinkTeam.OnUpdate();
        }
    }

    public override void UpdateCamera(Transform[] arrGroup, LDPlayerController bossPlayer)
    {
        UITransitionor.ShowBossInfoGroup(null);
        UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START, 0f);

        List<Transform> lstTransform = new List<Transform>();

        foreach (Transform kTarget in arrGroup)
        {
            lstTransform.Add(kTarget);
        }

        // Own players whose pawn transform is null are left out of the camera group.
        foreach (LDPlayerController kPlayer in teamController.PlayerList)
        {
            if (kPlayer.GetPawnTransform() != null)
            {
                lstTransform.Add(kPlayer.GetPawnTransform());
            }
        }

        // The last argument is true for any link other than the first.
        CameraController.SetBattleCam(lstTransform.ToArray(), CurrentLink, CurrentLink != 0);
    }

    public override void LinkClear()
    {
        // An empty death list for link 0's team sends play on through the quest check and
        // NextLink. Otherwise the clan monster health is set to 0 and the game is cleared at once.
        if (UseLinkList[0].LinkTeam.DiePlayerList.Count == 0)
        {
            teamController.SetRegenPause(true);

            Singleton<GameManager>.instance.QuestManager.CheckQuest(
                QuestManager.QuestCheckType.CHECK_STAGE,
                (_bRefresh, _QuestId, _LastStep) =>
                {
                    if (UseLinkList.Count > CurrentLink)
                    {
                        UITransitionor.ShowBossInfoGroup(null);
                    }

                    // The flag is true when CurrentLink has reached the link count: with 2 links
                    // and CurrentLink 2, TeamController.LinkClear skips MP recovery and the
                    // OnLinkClear callback.
                    teamController.LinkClear((UseLinkList.Count <= CurrentLink));

                    NextLink();

                },
                Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID,
                CurrentLink,
                1);
        }
        else
        {
            Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health = 0;
            ClearGame();
        }

    }
}
