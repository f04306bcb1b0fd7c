/*
 * Static match state shared between levels: the current LevelSetup, the 1-based round, the
 * difficulty, per-racer results in Map and generated opponents in PlayerDataList. SetDifficulty
 * builds the opponents from a RandomAI table row. SortData orders Map by the current round's time,
 * and SortLastData ranks Map by points after the last round. Clear resets everything except
 * CurrentScene.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneHelper
{
    //当前关卡
    public static LevelSetup CurrentScene = null;

    //当前第几局
    public static int Round = 1;

    //当前难度
    public static int Difficulty = 0;

    //地图数据
    public static List <ScenePlayerData> Map = new List<ScenePlayerData>();

    //敌人数据
    public static List <PlayerData> PlayerDataList = new List<PlayerData>();

    public static void Clear()
    {
        Round = 1;
        Difficulty = 0;
        Map.Clear();
        PlayerDataList.Clear();
    }

    //初始化
    public static bool SetDifficulty(int difficulty, int id)
    {
        //敌人数据
        PlayerDataList.Clear();

        // Difficulty and the cleared list are updated even when the id lookup below fails.
        Difficulty = difficulty;

        var tmpRandomAI = Singleton<RandomAIManager>.Instance.GetItem(id);

        if (tmpRandomAI == null)
        {
            // For an unknown id it returns false, with PlayerDataList left empty.
            return false;
        }

        int[] UnitBaseID = null;

        switch (Difficulty)
        {
            case (int) GameHelper.ELevelDifficult.SIMPLE:

                if (tmpRandomAI.UnitBaseIDSimple == null)
                {
                    // A difficulty with no unit list is valid and produces no opponents.
                    return true;
                }

                UnitBaseID = tmpRandomAI.UnitBaseIDSimple;
                break;
            case (int) GameHelper.ELevelDifficult.COMMON:

                if (tmpRandomAI.UnitBaseIDCommon == null)
                {
                    return true;
                }

                UnitBaseID = tmpRandomAI.UnitBaseIDCommon;
                break;
            case (int) GameHelper.ELevelDifficult.DIFFICULT:

                if (tmpRandomAI.UnitBaseIDDifficult == null)
                {
                    return true;
                }

                UnitBaseID = tmpRandomAI.UnitBaseIDDifficult;
                break;

            default:
                break;
        }

        // UnitBaseID is read as role/level pairs, with i advanced twice per opponent: {101, 5,
        // 102, 7} gives role 101 at level 5 and role 102 at level 7.
        for (var i = 0; i < UnitBaseID.Length; i++)
        {
            var playerData = new PlayerData();
            // A new GUID gives each generated opponent a distinct ID.
            playerData.UserAttrib.ID = System.Guid.NewGuid().ToString();

            playerData.UserAttrib.Name =
                Singleton<RandomNameManager>.Instance.GetAllItem()[
                    UnityEngine.Random.Range(0, Singleton<RandomNameManager>.Instance.GetAllItem().Length)].Name;

            playerData.UserAttrib.Role = UnitBaseID[i];
            // The pre-increment uses up the level entry, so the loop's i++ lands on the next role.
            playerData.UserAttrib.Level = UnitBaseID[++i];

            playerData.UserAttrib.Icon =
                tmpRandomAI.Icon[UnityEngine.Random.Range(0, tmpRandomAI.Icon.Length)];

            // Each of the five item lists that is present adds one randomly chosen item, marked
            // Put_On so it counts as equipped.
            if (tmpRandomAI.ItemBaseI != null)
            {
                var item = playerData.Packages.BackPack.AddItem(
                    tmpRandomAI.ItemBaseI[UnityEngine.Random.Range(0, tmpRandomAI.ItemBaseI.Length)], 1);
                item.Attrib.Equiped = (int)PlayerEquipeState.Put_On;
            }

            if (tmpRandomAI.ItemBaseII != null)
            {
                var item = playerData.Packages.BackPack.AddItem(
                    tmpRandomAI.ItemBaseII[UnityEngine.Random.Range(0, tmpRandomAI.ItemBaseII.Length)], 1);
                item.Attrib.Equiped = (int)PlayerEquipeState.Put_On;
            }

            if (tmpRandomAI.ItemBaseIII != null)
            {
                var item = playerData.Packages.BackPack.AddItem(
                    tmpRandomAI.ItemBaseIII[UnityEngine.Random.Range(0, tmpRandomAI.ItemBaseIII.Length)], 1);
                item.Attrib.Equiped = (int)PlayerEquipeState.Put_On;
            }

            if (tmpRandomAI.ItemBaseIV != null)
            {
                var item = playerData.Packages.BackPack.AddItem(
                    tmpRandomAI.ItemBaseIV[UnityEngine.Random.Range(0, tmpRandomAI.ItemBaseIV.Length)], 1);
                item.Attrib.Equiped = (int)PlayerEquipeState.Put_On;
            }

            if (tmpRandomAI.ItemBaseV != null)
            {
                var item = playerData.Packages.BackPack.AddItem(
                    tmpRandomAI.ItemBaseV[UnityEngine.Random.Range(0, tmpRandomAI.ItemBaseV.Length)], 1);
                item.Attrib.Equiped = (int)PlayerEquipeState.Put_On;
            }

            playerData.Init();

            PlayerDataList.Add(playerData);
        }

        return true;
    }

    //排序
    public static bool SortData()
    {
        //车排序
        for (var i = 0; i < Map.Count; i++)
        {
            // First pass is a swap sort, ascending by this round's time; Round is 1-based, so
            // Times is indexed at Round - 1.
            for (var j = i + 1; j < Map.Count; j++)
            {
                if (Map[j].Times[Round - 1] < Map[i].Times[Round - 1])
                {
                    var tmp = Map[j];
                    Map[j] = Map[i];
                    Map[i] = tmp;
                }
            }
        }

        //没有成绩的排到最后
        for (var i = 0; i < Map.Count; i++)
        {
            for (var j = i + 1; j < Map.Count; j++)
            {
                // Second pass pushes entries with no time (zero or below) to the end while keeping
                // the order of the rest: times {0, 3, 5} become {3, 0, 5} and then {3, 5, 0}.
                if (Map[i].Times[Round - 1] <= 0)
                {
                    var tmp = Map[j];
                    Map[j] = Map[i];
                    Map[i] = tmp;
                }
            }
        }

        return true;
    }

    public static bool SortLastData()
    {
        //如果当前是最后一局 则进行全局排序
        if (Round >= CurrentScene.Scenes.Length)
        {
            // Runs only once Round has reached the scene count of CurrentScene, which must be set;
            // Map is then ranked by Point, highest first.
            for (var i = 0; i < Map.Count; i++)
            {

                for (var j = i + 1; j < Map.Count; j++)
                {
                    if (Map[j].Point > Map[i].Point)
                    {
                        var tmp = Map[j];
                        Map[j] = Map[i];
                        Map[i] = tmp;
                    }
                }
            }
        }

        // Returns true whether or not it sorted.
        return true;
    }
}
