/*
 * Serialisable save data: a game version that Check updates to the running application version,
 * and remaining reward limits for six small games read from Lua config. SettleReward turns a
 * game's score into a reward, pays it as banana income or as a bag gift, and deducts it from that
 * game's limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameDataTemp
{

}

[Serializable]
public class GameFileData
{
    public string gameVersion;
    /// <summary>
    /// Overwrites the stored version with Application.version whenever they differ; nothing else
    /// happens on a change.
    /// </summary>
    public void Check()
    {
        string newVersion = Application.version;

        if (!newVersion.Equals(gameVersion))
        {
            gameVersion = newVersion;
        }
    }
}

[Serializable]
public class SmallGameData
{
    /// <summary>
    /// Indexed by game ID minus one; the named properties below read and write slots 0 to 5.
    /// </summary>
    protected List<int> _rewards;

    public int FootballReward { get => _rewards[0]; set => _rewards[0] = value; }
    public int HotdogReward { get => _rewards[1]; set => _rewards[1] = value; }
    public int EggReward { get => _rewards[2]; set => _rewards[2] = value; }
    public int SwitchReward { get => _rewards[3]; set => _rewards[3] = value; }
    public int IcecreamReward { get => _rewards[4]; set => _rewards[4] = value; }
    public int MoneyTreeReward
    {
        get
        {
            // A list with fewer than six entries, such as one built while LuaManager did not
            // exist, reads as 0 here, while the setter still indexes slot 5.
            if (_rewards.Count < 6) 
                return 0;

            return _rewards[5];
        }
        set
        {
            _rewards[5] = value;
        }
    }

    public SmallGameData() { ResetReward(); }
    public void ResetReward()
    {
        _rewards = new List<int>();
        // Without LuaManager the list stays empty.
        if (LuaManager.Exists)
        {
            for (int i = 0; i < 6; ++i)
            {
                _rewards.Add(LuaManager.Instance.GetCfgSmallGame(i + 1).limit);
            }
        }
    }

    public int SettleReward(int gameID, int score, BagItemData.Type type = BagItemData.Type.Banana, int id = 0)
    {
        int reward = 0;

        // 目标奖额未结算
        if (_rewards[gameID - 1] > 0)
        {
            LuaManager.CfgSmallGame cfg = LuaManager.Instance.GetCfgSmallGame(gameID);

            // The default is the last phase reward; the loop scans from the highest phase down and
            // takes the first threshold the score reaches, e.g. phase {0,10,20} with score 15
            // gives phaseReward[1].
            reward = cfg.phaseReward[cfg.phaseReward.Length - 1];
            for (int i = cfg.phase.Length - 1; i >= 0; --i)
            {
                if (score >= cfg.phase[i])
                {
                    reward = cfg.phaseReward[i];
                    break;
                }
            }
        }

        if (reward > 0)
        {
            // The whole reward is deducted, because the limit is only checked to be positive
            // before the phase lookup.
            _rewards[gameID - 1] -= reward;

            if (type == BagItemData.Type.Banana)
                GameManager.Instance.game.Income(reward);
            else if (type == BagItemData.Type.Gift)
            {
                GameManager.Instance.game._bag.ChangeBagItem(type, id, reward);
            }
        }

        return reward;
    }
}
