using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// TEMPORARY (lodgers helper): makes saves for start runs; deleted before the report.
public class LodScratchSaves
{
    static void Keep(string dir)
    {
        GameSaveLoad.Save(GameManager.Instance.game);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(dir + "/GameSaveData");
        File.Copy(Application.persistentDataPath + "/GameSaveData/13800000000", dir + "/GameSaveData/13800000000");
        File.Copy("/tmp/start-data1/PlayerPrefs.json", dir + "/PlayerPrefs.json");
    }

    static ApartmentData Setup(int lodgers)
    {
        TestGame.NewGame();
        while (EventSystem.Click("CanvasMessage/UITutorial(Clone)/UITutorialDialog(Clone)/Box")) TestGame.Run(0.2f);
        ApartmentData apt = GameManager.Instance.game.Apartment;
        apt._finishedStoryEventList.AddRange(new[] { 101, 102, 103 });
        if (lodgers > 1) apt.BuildRoom(1, 1, true);
        for (int id = 1; id <= lodgers; id++)
        {
            apt.LodgerIn(id);
            apt.LodgerGet(id).SetSatisfaction(80);
            apt.LodgerGet(id)._lodgerState = AgentLodgerData.LodgerState.Normal;
        }
        return apt;
    }

    [Fact]
    public void Make()
    {
        ApartmentData apt = Setup(1);
        apt.LodgerGet(1).SetSatisfaction(5);
        Keep("/tmp/lod-data2");
        apt = Setup(1);
        GameManager.Instance.game._bag.ChangeBagItem(BagItemData.Type.Gift, 41, 2);
        GameManager.Instance.game._time.AddSecond(6500);
        Keep("/tmp/lod-data5");
        apt = Setup(2);
        apt.LodgerGet(1).ChangeRelation(2, 20); apt.LodgerGet(2).ChangeRelation(1, 20);
        Keep("/tmp/lod-data3");
        apt = Setup(2);
        apt.LodgerGet(1).ChangeRelation(2, 30); apt.LodgerGet(2).ChangeRelation(1, 30);
        GameManager.Instance.game._time.AddSecond(1800);
        Keep("/tmp/lod-data4");
    }
}
