/*
 * Keeps a serializable record of a clerk: template id, an optional replacement name and a hire
 * count. Name falls back to the configured name when no replacement is set.
 */
using System;

[Serializable]
public class AgentClerkRecordData
{
    public int _clerkID;
    public string _replaceName;

    public int _hireCount;

    public LuaManager.CfgClerk CfgClerk
    {
        get
        {
            return LuaManager.Instance.GetCfgClerk(_clerkID);
        }
    }

    public string Name
    {
        get
        {
            if (string.IsNullOrEmpty(_replaceName))
                return LuaManager.Instance.GetCfgClerk(_clerkID).name;
            return _replaceName;
        }
    }

    public AgentClerkRecordData(int id)
    {
        _clerkID = id;
        _hireCount = 0;
    }
}
